// Stand-in for Rewired (Rewired.Data.UserDataStore): the component beside the Input Manager that
// keeps the players' controller maps between runs. It loads them when it starts; the ControlMapper
// asks it to save when it closes with save.
using UnityEngine;

namespace Rewired.Data
{
    public abstract class UserDataStore : MonoBehaviour
    {
        public abstract void Save();

        public abstract void Load();

        private void Start()
        {
            Load();
        }
    }
}
