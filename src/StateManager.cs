/*
 * Static fields share menu, level-select and current X/Y state; menu starts at -1.
 */
using UnityEngine;

public class StateManager
{
		public static int menu = -1;
		
		public static bool levelSelect = false;
		public static int selectedLevel = 0;
		
    public static int currentX = 0;
    public static int currentY = 0;
}
