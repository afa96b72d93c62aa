/// <summary>
/// Callbacks to answer a premium animation request and to stop one.
/// </summary>
public interface IListener_PremiumAnims
{
	PremiumAnimResult OnPremiumAnimRequested(PremiumAnim anim);

	void OnPremiumAnimRequestStop();
}
