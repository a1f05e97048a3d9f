/*
 * Declares the shared enumerations for damage kinds, UI anchor points, game modes, difficulty
 * levels, screen transition states, entity categories, projectile danger and comparison operators.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Ikaroids
{
    enum DamageType
    {
        Basic,
        Explosion,
        Compression
    }

    public enum UIHotSpot
    {
        TopLeft,
        TopMiddle,
        TopRight,
        MiddleLeft,
        Middle,
        MiddleRight,
        BottomLeft,
        BottomMiddle,
        BottomRight
    }

    public enum GameType
    {
        Campaign,
        Survival
    }

    public enum GameDifficulty
    {
        Easy,
        Medium,
        Hard
    }

    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }

    /// <summary>
    /// These categories select which entities forces and damage reach; for example, the boost hits
    /// EnemyShip and Asteroid separately.
    /// </summary>
    enum EntityType
    {
        Other,
        PlayerShip,
        PlayerBullet,
        Pickup,
        EnemyShip,
        EnemyBullet,
        Asteroid,
        Neutral,
        Environment,
        NoCollide

    }

    enum ProjectileDangerRanking
    {
        /// <summary>
        /// The single member is fixed at 1.
        /// </summary>
        LETHAL = 1
    }

    /// <summary>
    /// DFMessageQueue maps these values to ==, &lt;, &gt; and != in turn, and returns false for any
    /// other value.
    /// </summary>
    enum ComparisonType
    {
        EqualTo,
        LessThan,
        MoreThan,
        NotEqualTo,
    }
}
