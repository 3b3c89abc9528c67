// The app's sound sets: menu, in-game menu, game and weapon.
public static class Sounds
{
	public static SoundPlayer menu = new SoundPlayer();
	public static SoundPlayer gameMenu = new SoundPlayer();
	public static SoundPlayer game = new SoundPlayer();
	public static SoundPlayer weapon = new SoundPlayer();
}
