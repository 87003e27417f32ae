// Stand-in for the missing VCL.NET MMSystem unit as the action menus use it: sndPlaySound plays a
// system event sound by name. The stand-in has no sound scheme, so no named sound exists: with
// SND_NODEFAULT (as every caller passes) nothing plays and the call returns false, as it does on
// Windows for an unregistered sound; a null name (stop playing) succeeds.
using System;

namespace Elrevia.Vcl.Units
{
    public sealed partial class MMSystem
    {
        public static bool sndPlaySound(string lpszSoundName, uint fuSound) { return lpszSoundName == null; }
        public static bool sndPlaySound(IntPtr lpszSoundName, uint fuSound) { return lpszSoundName == IntPtr.Zero; }
    }
}
