// A weapon's stats.
public class WeaponAttributes
{
	/// <summary>
	/// Every stat is a public double with no initializer, so a WeaponAttributes that is created and
	/// never filled in reads 0 for each of them, damage and fireSpeed included.
	/// </summary>
	public double fireSpeed;
	public double reloadSpeed;
	public double zoomFovMin;
	public double zoomFovMax;
	public double zoom;
	public double zoomNoiseRadiusX;
	public double zoomNoiseRadiusY;
	public double zoomNoiseSpeed;
	public double zoomNoiseRotateSpeed;
	public double shootStun;
	public double shootPower;
	public double shootPowerOutSpeed;
	public double shootPowerInSpeed;
	public double shootStunOutSpeed;
	public double shootStunInSpeed;
	public double bulletSpeed;
	public double amount;
	public double zoomInSpeed;
	public double armor;
	public double FOVSpeed;
	public double damage;
}
