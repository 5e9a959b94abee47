using Advertising.Controllers;
using Advertising.Interfaces;

namespace Advertising
{
    public class AdvertiseManager
    {
        public readonly IAdvertiseController Controller;

        public AdvertiseManager(int autopreload = 0, string key = "")
        {
            Controller = new AdSDKController(autopreload);
        }
    }
}
