public partial class ManageSpriteInScene
{
	/// <summary>
	/// A behaviour under the sprite that is enabled while the sprite shows and disabled when it hides.
	/// </summary>
	public interface IAccessoryObject
	{
	}
}
