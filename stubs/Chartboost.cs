// Stand-in for the Chartboost SDK (ChartboostSDK): showing more apps prints that the more-apps
// page would open.
using System;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static CBLocation Default = new CBLocation("Default");

        private string name;

        private CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class Chartboost
    {
        public static void Create()
        {
        }

        public static void showMoreApps(CBLocation location)
        {
            Console.WriteLine("Chartboost: the more-apps page would open (location " + location + ")");
        }
    }
}
