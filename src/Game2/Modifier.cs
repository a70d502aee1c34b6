using System.Runtime;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Game2;
using MenuGameState;

namespace Game2
{
    /// <summary>
    /// The Modifier.
    /// I will try to resume it !
    /// 
    /// The Modifiers are informations about particles (like : have we to displaye it ? Have we to update it ?...)
    /// A modifier is like the light modifier which says us what we have to do when a particle is drawn/update
    /// 
    /// </summary>
    public abstract class Modifier
    {
        /// <summary>
        /// The modifier is enabled
        /// </summary>
        protected bool enabled;

        /// <summary>
        /// The modifier is updated
        /// </summary>
        /// <param name="particle">The particle which has to be updated</param>
        /// <param name="elapsed">The elapsed  time</param>
        public abstract void Update(Particle particle, float elapsed);

        /// <summary>
        /// Is the modifier enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }
    }
}
