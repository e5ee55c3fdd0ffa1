/// <summary>
/// A script made from its prefab with Widget.Create.
/// </summary>
public interface IWidget
{
}
