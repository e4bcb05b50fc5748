/*
 * Four-valued enum; declaration order fixes their ordinals from 0 to 3.
 */
using UnityEngine;

public enum Type
{
	Standard,
	Mega,
	Giga,
	ProgramAdvance
}
