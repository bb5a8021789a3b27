// Stand-in for the mod loader BepInEx: the plug-in attribute and base class that trainfix.cs uses.
using System;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID; this.Name = Name; this.Version = Version;
        }
    }

    public class BaseUnityPlugin : UnityEngine.MonoBehaviour { }
}
