/// <summary>
/// The handler on a scene's root object: Scene.ChangeTo enters and leaves it.
/// </summary>
public interface IGameScene
{
    void OnEnterScene(object param);

    void OnLeaveScene();
}
