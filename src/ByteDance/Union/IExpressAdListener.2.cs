using System.Collections.Generic;
namespace ByteDance.Union
{
    /// <summary>
    /// Express ad load result; success delivers a List rather than an IList.
    /// </summary>
    public interface IExpressAdListener
    {

        void OnError(int code, string message);

        void OnExpressAdLoad(List<ExpressAd> ads);


    }
}
