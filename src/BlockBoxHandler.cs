/*
 * Drives one puzzle block on the board. SetData picks the block's kind from a move-type index,
 * picks a sprite colour and size from the shape of its cell list, then sizes its collider to that
 * sprite. SetPointLR, SetPointUD and SetCurrentPoint rewrite the cells' x or y from a new anchor
 * cell, and SetDirectionImage shows one arrow. Once isDestory is set, Update spins the block and
 * flies it off. The point setters read the cell array and the blockColor tag that SetData stores,
 * so SetData has to run before them.
 */
using UnityEngine;
using System;
using PriveLio;
using PriveLio.Diagnostics;

public class BlockBoxHandler : MonoBehaviour,IHandlerBase, IWidget
{
    GameObject parent;
    /// <summary>
    /// Grid cells the block covers. SetData stores the caller's array reference, so the point
    /// setters write into that same array. Cell order matters: for four cells the setters put cells
    /// 0 and 1 in column x and cells 0 and 2 in row y.
    /// </summary>
    public Point[] currentPoint;
    /// <summary>
    /// SetData maps move-type index 1 to LeftRight, 2 to UpDown, 3 to Hurdle and any other value to
    /// All, so an index does not equal the enum value it selects.
    /// </summary>
    public enum eMoveType
    {
        All = 0,
        UpDown = 1,
        LeftRight = 2,
        Hurdle = 3
    }

    public eMoveType blockType;
    /// <summary>
    /// Chooses which axis SetCurrentPoint rewrites. SetData never assigns it, so it keeps this
    /// UpDown default unless set directly.
    /// </summary>
    public eMoveType moveType = eMoveType.UpDown;
    public bool isClearBox = false;
    public GameObject objUp;
    public GameObject objDown;
    public GameObject objLeft;
    public GameObject objRight;
    public GameObject direction;
    public GameObject objMoveType;
    public tk2dSprite moveTypeImage;
    public tk2dSprite boxImage;

    /// <summary>
    /// Vertical acceleration for the fly-off in Update. It is negative, so on normal levels
    /// velocity.y shrinks each frame, and on reverse levels Update subtracts it so the block rises.
    /// </summary>
    private float g = -0.3f;

    private bool isRotated;
    public Vector3 velocity = Vector3.one;
    /// <summary>
    /// Seconds since the fly-off began, accumulated in Update and reset by SetData.
    /// </summary>
    private float time;

    public bool isDestory;

    /// <summary>
    /// Colour tag set by SetData and read by the point setters: "blue" marks a vertical pair and
    /// "yellow" a horizontal pair. SetData does not reset it, so a shape that matches no colour
    /// branch keeps the earlier value.
    /// </summary>
    private string blockColor = "red";

    public void DoDataExchange() { }

    private void Update()
    {
        // Nothing moves until isDestory is set.
        if (!isDestory) return;

        // Animation stops once the block's world y is below -20, leaving it where it last moved.
        if (this.gameObject.transform.position.y < -20) return;

        boxImage.gameObject.transform.localPosition = new Vector3(-1.3f, -1.3f, -10);
        if (!isRotated)
        {
            // The isRotated flag makes the spin run only once per fall.
            gameObject.Rotate(UnityEngine.Random.Range(0, 2) == 0 ? -800 : 800 , 2);
            isRotated = true;
        }

        // time is the running total, not the frame step, and both the velocity change and the
        // position step scale with it, so the block speeds up. Example on a normal level with 0.02
        // s frames: frame one gives time 0.02 and velocity.y 1 - 0.006 = 0.994, a step of about
        // (0.02, 0.0199, 0.02). Frame two gives time 0.04 and velocity.y 0.982.
        time += Time.deltaTime;

        // isReverse equal to 1 flips the sign of the change, so the block accelerates upward
        // instead of down.
        if (DataContainer<Data.Root>.Data.currentLevel.isReverse == 1)
        {
            velocity.y -= g * time;
        }
        else
        {
            velocity.y += g * time;
        }
        this.gameObject.transform.localPosition += velocity * time;

        // z is pinned after every step, overriding velocity.z, so the block stays at a fixed depth
        // of -30.
        Vector3 pos = this.gameObject.transform.localPosition;
        pos.z = -30;
        this.gameObject.transform.localPosition = pos;
    }

    /// <summary>
    /// Resets the fly-off state so a reused block starts fresh, then styles it. It expects at least
    /// one cell, and with two or more cells, cells 0 and 1 decide the shape.
    /// </summary>
    public void SetData(Point[] _currentPoint, bool _isClearBox, int moveTypeIndex)
    {
        time = 0;
        isRotated = false;
        isDestory = false;
        velocity = Vector3.one;

        currentPoint = _currentPoint;
        isClearBox = _isClearBox;

        // The move-type marker is shown only for indices 1 and 2, the two sliding kinds.
        if (moveTypeIndex == 1)
        {
            blockType = eMoveType.LeftRight;

            moveTypeImage.gameObject.SetActive(true);
        } 
        else if (moveTypeIndex == 2)
        {
            blockType = eMoveType.UpDown;

            moveTypeImage.gameObject.SetActive(true);
        } 
        else if (moveTypeIndex == 3)
        {
            blockType = eMoveType.Hurdle;

            moveTypeImage.gameObject.SetActive(false);
        }
        else
        {
            blockType = eMoveType.All;

            moveTypeImage.gameObject.SetActive(false);
        }

        // Default sprite. A shape matching no branch below keeps block_red, such as a four-cell
        // block whose cells 0 and 1 share x but whose length is not 2.
        string spriteName = "block_red";

     

        // A single cell is drawn green. Index 3 swaps in the hinder sprite, and its marker was
        // hidden above.
        if (currentPoint.Length == 1)
        {
            spriteName = "block_green";

            blockColor = "green";

            if (moveTypeIndex == 1)
            {
                moveTypeImage.SetSprite("green_leftright");
            }
            else if (moveTypeIndex == 2)
            {
                moveTypeImage.SetSprite("green_updown");
            }
            else if (moveTypeIndex == 3)
            {
                spriteName = "hinder";
            }
            else { }

          

        }
        else if (currentPoint[0].y == currentPoint[1].y)
        {
            // Cells 0 and 1 share a row, so a two-cell block here is a horizontal pair, drawn
            // yellow.
            if (currentPoint.Length == 2)
            {
                spriteName = "block_yellow";
                blockColor = "yellow";

                if (moveTypeIndex == 1)
                {
                    moveTypeImage.SetSprite("yellow_leftright");
                }
                else if (moveTypeIndex == 2)
                {
                    moveTypeImage.SetSprite("yellow_updown");
                }
                else { }

            }


        }
        else if (currentPoint[0].x == currentPoint[1].x)
        {
            // Cells 0 and 1 share a column, so a two-cell block here is a vertical pair, drawn
            // blue.
            if (currentPoint.Length == 2)
            {
                spriteName = "block_blue";
                blockColor = "blue";

                if (moveTypeIndex == 1)
                {
                    moveTypeImage.SetSprite("blue_leftright");
                }
                else if (moveTypeIndex == 2)
                {
                    moveTypeImage.SetSprite("blue_updown");
                }

            }
        }

        // In these four package sets a clear box is simply drawn red, and further down its marker
        // is hidden. In any other set a clear box gets red marker art and a red sprite chosen by
        // size, and every block's marker scale is set.
        if (DataContainer<Data.Root>.Data.currentPackageset.name.Equals("Klotski") ||
            DataContainer<Data.Root>.Data.currentPackageset.name.Equals("Rookie") ||
            DataContainer<Data.Root>.Data.currentPackageset.name.Equals("Master") ||
            DataContainer<Data.Root>.Data.currentPackageset.name.Equals("Tutorial"))
        {
            if (isClearBox)
            {
                spriteName = "block_red";
            }
        }
        else
        {
            if (isClearBox)
            {
                if (moveTypeIndex == 1)
                {
                    moveTypeImage.SetSprite("red_leftright");
                }
                else if (moveTypeIndex == 2)
                {
                    moveTypeImage.SetSprite("red_updown");
                }

                // Four cells use the full-size red sprite with a full-scale marker. One cell uses
                // the small red sprite. Pairs pick a red sprite by orientation.
                if (currentPoint.Length == 4)
                {
                    spriteName = "block_red";
                    moveTypeImage.transform.localScale = new Vector3(1f, 1f, -1f);
                }
                else if (currentPoint.Length == 1)
                {
                    spriteName = "block_red_small";
                    moveTypeImage.transform.localScale = new Vector3(0.5f, 0.5f, -1f);
                }
                else
                {
                    if (currentPoint[0].y == currentPoint[1].y)
                    {
                        if (currentPoint.Length == 2)
                        {
                            spriteName = "block_red_leftright";
                        }
                    }
                    else if (currentPoint[0].x == currentPoint[1].x)
                    {
                        if (currentPoint.Length == 2)
                        {
                            spriteName = "block_red_updown";
                        }
                    }
                    moveTypeImage.transform.localScale = new Vector3(0.5f, 0.5f, -1f);
                }
            }
            else
            {
                moveTypeImage.transform.localScale = new Vector3(0.5f, 0.5f, -1f);
            }

        }

        Debugger.Assert(boxImage != null);

        // The sprite must be set before the collider is sized, because the size is read from this
        // sprite renderer's bounds.
        boxImage.spriteName = spriteName;

        BoxCollider collider = GetComponent<BoxCollider>();

        // The size takes the bounds' x and y with depth 1. Centring at half that size makes the
        // box span from the local origin to the size in x and y.
        collider.size = new Vector3(boxImage.renderer.bounds.size.x, boxImage.renderer.bounds.size.y, 1);
        collider.center = new Vector3(boxImage.renderer.bounds.size.x / 2, boxImage.renderer.bounds.size.y / 2, 1);

        if (DataContainer<Data.Root>.Data.currentPackageset.name.Equals("Klotski") ||
            DataContainer<Data.Root>.Data.currentPackageset.name.Equals("Rookie") ||
            DataContainer<Data.Root>.Data.currentPackageset.name.Equals("Master") ||
            DataContainer<Data.Root>.Data.currentPackageset.name.Equals("Tutorial"))
        {
            // The marker parent is switched off and the method ends, so no marker positions are
            // set in these sets.
            objMoveType.SetActive(false);
            return;
        }
        else
        {
            // Places the marker at a fixed local offset per shape and index. Shapes or indices not
            // listed leave it where it was.
            if (currentPoint.Length == 1)
            {
                if (moveTypeIndex == 1)
                {
                    moveTypeImage.transform.localPosition = new Vector3(0.6f, 0.87f, -1f);
                }

                if (moveTypeIndex == 2)
                {
                    moveTypeImage.transform.localPosition = new Vector3(1.3f, 1.27f, -1f);
                }
            }
            else if (currentPoint[0].y == currentPoint[1].y)
            {
                if (currentPoint.Length == 2)
                {
                    moveTypeImage.transform.localPosition = new Vector3(2.5f, 1.25f, -1f);
                }
            }
            else if (currentPoint[0].x == currentPoint[1].x)
            {
                if (currentPoint.Length == 2)
                {
                    if (moveTypeIndex == 1)
                    {
                        moveTypeImage.transform.localPosition = new Vector3(1.3f, 2.5f, -1f);
                    }

                    if (moveTypeIndex == 2)
                    {
                        moveTypeImage.transform.localPosition = new Vector3(1.3f, 2.6f, -1f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides all four arrows, then shows one: 1 up, 2 down, 3 left, 4 right. Any other number
    /// leaves all of them hidden.
    /// </summary>
    public void SetDirectionImage(int _directionNumber)
    {
        objLeft.SetActive(false);
        objDown.SetActive(false);
        objUp.SetActive(false);
        objRight.SetActive(false);

        if (_directionNumber == 1)
        {
            objUp.SetActive(true);
        }
        else if (_directionNumber == 2)
        {
            objDown.SetActive(true);
        }
        else if (_directionNumber == 3)
        {
            objLeft.SetActive(true);
        }
        else if (_directionNumber == 4)
        {
            objRight.SetActive(true);
        }
    }

    /// <summary>
    /// Moves the block sideways by rewriting only each cell's x from the anchor's x. With four
    /// cells, cells 0 and 1 get x and cells 2 and 3 get x + 1. A blue pair stacks vertically, so
    /// both its cells get x. Any other pair or a single cell gets x + i, e.g. anchor x 3 on a
    /// yellow pair gives 3 and 4.
    /// </summary>
    public void SetPointLR(Point _currentPoint)
    {
        for (int i = 0; i < currentPoint.Length; i++)
        {
            if (currentPoint.Length == 4)
            {
                if (i == 2 || i == 3)
                {
                    currentPoint[i].x = _currentPoint.x + 1;
                }
                else
                {
                    currentPoint[i].x = _currentPoint.x;
                }
            }
            else if (currentPoint.Length == 2)
            {
                if (blockColor.Contains("blue"))
                {
                    currentPoint[i].x = _currentPoint.x;
                }
                else
                {
                    currentPoint[i].x = _currentPoint.x + i;
                }
            }
            else
            {
                currentPoint[i].x = _currentPoint.x + i;
            }
        }
    }

    /// <summary>
    /// Vertical counterpart that rewrites only y. With four cells, cells 0 and 2 get y and cells 1
    /// and 3 get y + 1. A yellow pair lies in one row, so both its cells get y. Otherwise cell i
    /// gets y + i, e.g. anchor y 5 on a blue pair gives 5 and 6.
    /// </summary>
    public void SetPointUD(Point _currentPoint)
    {
        for (int i = 0; i < currentPoint.Length; i++)
        {
            if (currentPoint.Length == 4)
            {
                if (i == 2)
                {
                    currentPoint[i].y = _currentPoint.y;
                }
                else if (i == 3)
                {
                    currentPoint[i].y = _currentPoint.y + 1;
                }
                else
                {
                    currentPoint[i].y = _currentPoint.y + i;
                }
            }
            else if (currentPoint.Length == 2)
            {
                if (blockColor.Contains("yellow"))
                {
                    currentPoint[i].y = _currentPoint.y;
                }
                else
                {
                    currentPoint[i].y = _currentPoint.y + i;
                }
            }
            else
            {
                currentPoint[i].y = _currentPoint.y + i;
            }
        }
    }

    /// <summary>
    /// Applies the SetPointLR or SetPointUD rules, chosen by moveType rather than blockType. For
    /// All or Hurdle no cell changes.
    /// </summary>
    public void SetCurrentPoint(Point _currentPoint)
    {
        for (int i = 0; i < currentPoint.Length; i++)
        {
            if (moveType == eMoveType.LeftRight)
            {
                if (currentPoint.Length == 4)
                {
                    if (i == 2 || i == 3)
                    {
                        currentPoint[i].x = _currentPoint.x + 1;
                    }
                    else
                    {
                        currentPoint[i].x = _currentPoint.x;
                    }
                }
                else if (currentPoint.Length == 2)
                {
                    if (blockColor.Contains("blue"))
                    {
                        currentPoint[i].x = _currentPoint.x;
                    }
                    else
                    {
                        currentPoint[i].x = _currentPoint.x + i;
                    }
                }
                else
                {
                    currentPoint[i].x = _currentPoint.x + i;
                }
            }

            if (moveType == eMoveType.UpDown)
            {
                if (currentPoint.Length == 4)
                {
                    if (i == 2)
                    {
                        currentPoint[i].y = _currentPoint.y;
                    }
                    else if (i == 3)
                    {
                        currentPoint[i].y = _currentPoint.y + 1;
                    }
                    else
                    {
                        currentPoint[i].y = _currentPoint.y + i;
                    }
                }
                else if (currentPoint.Length == 2)
                {
                    if (blockColor.Contains("yellow"))
                    {
                        currentPoint[i].y = _currentPoint.y;
                    }
                    else
                    {
                        currentPoint[i].y = _currentPoint.y + i;
                    }
                }
                else
                {
                    currentPoint[i].y = _currentPoint.y + i;
                }
            }
        }
    }
}
