using UnityEngine;

// Interface for chips the player will use during battle. All created chips should implement this interface.
public interface Chip
{
		void Use (GameObject player);

		void Setup ();
}
