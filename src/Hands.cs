using UnityEngine;

// The hands model downloaded for the battle.
public class Hands
{
	public static Hands hands = new Hands();

	public GameObject model { get; set; }
}
