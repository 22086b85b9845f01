
/*
 * An effect object whose ID always reads -2; assigning ID has no effect.
 */
namespace MikuMikuMoving
{
    class NoRenderEffectObject : EffectObject
    {
        public NoRenderEffectObject() : base() { }
        public override int ID
        {
            get
            {
                return -2;
            }
            set
            {
            }
        }
    }
}
