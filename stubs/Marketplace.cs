// Stand-in for XnaUtilities.XUMarketplaceTools, the phone's Marketplace: it says on the console which page it would open.
using System;

namespace XnaUtilities
{
    public static class XUMarketplaceTools
    {
        public static void ShowApp(string appId)
        {
            Console.WriteLine("Marketplace: would open the page of the app " + appId + ".");
        }

        public static void ReviewApp()
        {
            Console.WriteLine("Marketplace: would open the review page of this game.");
        }
    }
}
