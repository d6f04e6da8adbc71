/*
 * Declares a parameterless, void-returning delegate type for simple event callbacks.
 */
namespace SpriteParticleEmitter
{
	public delegate void SimpleEvent();
}
