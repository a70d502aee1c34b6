/*
 * Holds the string names given to collision geoms, so collision handlers can tell geoms apart by
 * comparing names.
 */
using System;
using Microsoft.Xna.Framework;
namespace Game2
{
	public sealed class GeomName
	{
        public const String Player = "player";
        public const String PlayerBullet = "playerbullet";
        public const String HealingGunBullet = "healinggunbullet";
        public const String EnemyBullet = "enemybullet";
        public const String Shield = "shield";
        /// <summary>
        /// String comparison is case-sensitive, so these two capitalised names must be matched
        /// exactly.
        /// </summary>
        public const String Enemy = "Enemy";
        public const String EnemyRunner = "EnemyRunner";
        public const String Barrel = "barrel";
        public const String BridgeTrigger = "bridgetrigger";
        public const String Pic = "pic";
        public const String PowerUp = "powerup";
	}
}
