/*
 * Declares the interaction ad load callbacks: an error code with a message, or the loaded ad.
 */
namespace ByteDance.Union {
    public interface IInteractionAdListener {
        void OnError(int code, string message);


        void OnInteractionAdLoad(InteractionAd ad);


    }
}
