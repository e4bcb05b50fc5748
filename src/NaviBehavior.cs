/*
 * Contract of three bool-driven visibility setters and two parameterless actions.
 */
using UnityEngine;

public interface NaviBehavior
{
		void busterVisibility (bool state);

		void armVisibility (bool state);

		void swordVisibility (bool state);

		void throwState ();

		void chargeShot ();
}
