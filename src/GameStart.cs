using UnityEngine;

/// <summary>
/// The first scene's only script: sets the game going and stays across scenes.
/// </summary>
public class GameStart : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        DataContainer<Data.Root>.Load();
        gameObject.AddComponent<InputManager>();
        Scene.ChangeTo("MainScene");
    }
}
