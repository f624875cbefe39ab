// Stand-in for the vendor's licence service that the registration check (hb.checkdata) asks
// about a typed code. The real service cannot be had here, so this one refuses every code.
public static class LicenceService
{
	public static bool Verify(string code)
	{
		return false;
	}
}
