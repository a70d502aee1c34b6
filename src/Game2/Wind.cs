#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace Game2
{ 		
	/// <summary>
	/// Defines a modifier that applies a wind velocity on a particle.
	/// </summary>
	public class Wind : Modifier
	{
		#region Members

        /// <summary>
        /// Units are velocity change per second; the constructor always overwrites this value.
        /// </summary>
        private float wind = 100f;

		#endregion
		
		#region Constructor
		
		/// <summary>
		/// Creates a new instance of the Wind class.
		/// </summary>
		/// <param name="wind">The wind velocity modifier.</param>
		public Wind( float wind )
		{
			this.wind = wind;
		}
		
		#endregion
			
		#region Public Methods

		/// <summary>
		/// Updates the particle.
		/// </summary>
        /// <param name="particle">The particle to update.</param>
        /// <param name="elapsed">Elapsed time since the last update.</param>
		public override void Update( Particle particle, float elapsed )
		{
			if ( enabled )
			{
                // Adds wind * elapsed to horizontal velocity each update, a steady acceleration;
                // at 100 and 0.5 s, X velocity rises by 50.
                particle.Velocity = new Vector2(particle.Velocity.X + (wind * elapsed), particle.Velocity.Y);
			}
		}

		#endregion
	}
}
