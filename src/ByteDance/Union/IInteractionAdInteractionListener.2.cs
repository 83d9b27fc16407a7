namespace ByteDance.Union {
    /// <summary>
    /// Click, show and dismiss callbacks for an interaction ad, without arguments.
    /// </summary>
    public interface IInteractionAdInteractionListener {

        void OnAdClicked();


        void OnAdShow();


        void OnAdDismiss();

    }
}
