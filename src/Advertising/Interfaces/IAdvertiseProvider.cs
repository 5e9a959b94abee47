/*
 * A full-screen ad: preload and show report a Result through a callback; readiness and state can
 * be asked at any time.
 */
using System;
using Advertising.Enums;

namespace Advertising.Interfaces
{
    public interface IAdvertiseProvider
    {
        void Show(Action<Result> onShowResult);
        void Preload(Action<Result> onPreloadResult);
        bool IsReady();
        AdState GetState();
    }
}
