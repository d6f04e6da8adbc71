/*
 * Enums for which renderer kind is used and for dynamic or static sprite mode, plus a
 * parameterless void event delegate.
 */
namespace SpriteToParticlesAsset
{
	public enum RenderSystemUsing
	{
		SpriteRenderer,
		ImageRenderer
	}

	public delegate void SimpleEvent();

	public enum SpriteMode
	{
		Dynamic,
		Static
	}
}
