/// <summary>
/// ModelComponent subclass that passes its string to the base and adds nothing.
/// </summary>
class SkinnedModelComponent : ModelComponent
{
    internal SkinnedModelComponent(string baseString) : base(baseString)
	{

	}
}
