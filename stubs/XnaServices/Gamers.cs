// Stands in for Xbox LIVE sign-in (Microsoft.Xna.Framework.GamerServices: Gamer, SignedInGamer,
// GamerPrivileges, SignedOutEventArgs). Every pad has a local profile, signed in but not to LIVE.
using System;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class Gamer
    {
        #region Signed-in gamers

        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        /// <summary>
        /// The gamers signed in on each pad.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        #endregion

        public string Gamertag { get; internal set; }
    }

    /// <summary>
    /// A local (offline) profile: it is there on every pad, never on LIVE.
    /// </summary>
    public class SignedInGamer : Gamer
    {
#pragma warning disable 67
        public static event EventHandler<SignedOutEventArgs> SignedOut;
#pragma warning restore 67

        readonly GamerPrivileges privileges = new GamerPrivileges();
        readonly AvatarDescription avatar = AvatarDescription.CreateRandom();

        public bool IsSignedInToLive
        {
            get { return false; }
        }

        public GamerPrivileges Privileges
        {
            get { return privileges; }
        }

        public AvatarDescription Avatar
        {
            get { return avatar; }
        }
    }

    public class SignedInGamerCollection
    {
        readonly SignedInGamer[] gamers = new SignedInGamer[4];

        internal SignedInGamerCollection()
        {
            for (int i = 0; i < gamers.Length; i++)
            {
                gamers[i] = new SignedInGamer { Gamertag = "Player " + (i + 1) };
            }
        }

        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers[(int)index]; }
        }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; internal set; }
    }

    public class GamerPrivileges
    {
        /// <summary>
        /// A local profile cannot message anyone.
        /// </summary>
        public GamerPrivilegeSetting AllowCommunication
        {
            get { return GamerPrivilegeSetting.Blocked; }
        }
    }

    public enum GamerPrivilegeSetting
    {
        Blocked,
    }

    /// <summary>
    /// Thrown by LIVE-only Guide calls (Marketplace, messages) for a local profile.
    /// </summary>
    public class GamerPrivilegeException : Exception
    {
        public GamerPrivilegeException(string message) : base(message) { }
    }
}
