namespace ByteDance.Union {
	/// <summary>
	/// Banner click and show callbacks, each receiving an int var2.
	/// </summary>
	public interface IBannerAdInteractionListener
	{
		void OnAdClicked(int var2);
		void OnAdShow(int var2);
	}
}
