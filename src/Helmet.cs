// One helmet the player owns.
public class Helmet
{
	public int type;
	// 0 = no aero tuning, otherwise the HelmetAero tuning type.
	public int aero_type;
	public BundleOptions bundleOptions = new BundleOptions();
	public HelmetAttributes attributes = new HelmetAttributes();
}
