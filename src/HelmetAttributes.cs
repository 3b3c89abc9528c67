// A helmet's device stats.
public class HelmetAttributes
{
	public float battery;
	public float frequencyTech;
	public double seekpowerTech;
}
