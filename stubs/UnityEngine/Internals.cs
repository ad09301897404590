// Stand-in for the Unity engine: the Photon stand-in reads the scene's objects as the real Photon does through Unity.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Photon")]
