// Stand-in for the device vibration (Dorletra.Application.Utils.Vibration): does nothing on this machine.
namespace Dorletra.Application.Utils
{
    public static class Vibration
    {
        public enum Style
        {
            Light
        }

        public static void Vibrate(Style style)
        {
        }
    }
}
