/*
 * Registers a builder for each prefab path the scripts load through Resources, so that loading
 * such a path builds its object in code. prefab names the root after the last path segment and
 * creates it with its component types through make. The fill callback then adds the children,
 * clips and sounds. make copies the parent's layer into each child only when the child is created,
 * so a fill must set the root's layer before it makes children. part and look give an object a
 * MeshFilter and a renderer with fresh materials, clips builds a legacy Animation from a
 * "name:length" list, and sound attaches a clip of a given length.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The prefabs under Resources/Prefabs as the editor held them: the components, named children,
/// clips, sounds and layers the scripts look for. Player things are on layer 8, viruses on 0.
/// </summary>
public static partial class Program
{
	/// <summary>
	/// mesh gives a prefab one visible child named Mesh, while own puts the renderer on the root
	/// itself.
	/// </summary>
	static readonly Action<GameObject> mesh = go => part("Mesh", go);
	static readonly Action<GameObject> own = go => look(go, 1);

	static void registerPrefabs()
	{
		prefab("Navis/megamanSP", navi, typeof(PlayerBehavior), typeof(MegaBehavior));
		prefab("Navis/ProtoMan", navi, typeof(PlayerBehavior), typeof(MegaBehavior));

		// Each tuple names the virus, its AI component and its clip lengths. The Canodumb scripts
		// wait half of Attack's length before the shot, so 0.8 * 0.5 = 0.4 s.
		foreach((string name, System.Type ai, string clipList) in new (string, System.Type, string)[] {
			("Swordy", typeof(SwordyBehavior), "ArmatureAction:1,Attack:.8"),
			("Swordy2", typeof(Swordy2Behavior), "ArmatureAction:1,Attack:.8"),
			("Swordy3", typeof(Swordy3Behavior), "ArmatureAction:1,Attack:.8"),
			("SwordySP", typeof(SwordySPBehavior), "ArmatureAction:1,Attack:.8"),
			("Spooky1", typeof(Spooky1Behavior), "Idle:1,Attack:.8"),
			("Stonecube", typeof(StonecubeBehavior), "Idle:1"),
			("Canodumb", typeof(CanodumbBehavior), "Idle:1,Attack:.8"),
			("Canodumb2", typeof(Canodumb2Behavior), "Idle:1,Attack:.8"),
			("Canodumb3", typeof(Canodumb3Behavior), "Idle:1,Attack:.8")})
		{
			prefab("Viruses/" + name, go =>
			{
				EnemyBehavior e = go.GetComponent<EnemyBehavior>();
				e.virusName = name;
				// Stonecube is the one virus given HP and a hidden HP bar here. The Canodumb
				// scripts set HP in their own Start, for example 60 in CanodumbBehavior.
				if(ai == typeof(StonecubeBehavior))
				{
					e.HP = 200;
					e.isHPdrawn = false;
				}
				clips(go, clipList);
				part("Body", go);
			}, typeof(EnemyBehavior), ai);
		}

		foreach((string name, System.Type chip) in new (string, System.Type)[] {
			("ChipRecov10", typeof(ChipRecov10Behavior)), ("ChipWidesword", typeof(ChipWideswordBehavior)),
			("ChipLongsword", typeof(ChipLongswordBehavior)), ("ChipSword", typeof(ChipSwordBehavior)),
			("ChipVulcan1", typeof(ChipVulcan1)), ("ChipAreaGrab", typeof(ChipAreaStealBehavior)),
			("ChipMiniBomb", typeof(ChipMiniBomb)), ("ChipCannon", typeof(ChipCannonBehavior)),
			("ChipLifesword", typeof(ChipLifeswordBehavior)), ("ChipGigaCannon1", typeof(ChipGigaCannon1Behavior)),
			("ChipAirHoc", typeof(ChipAirHocBehavior)), ("ChipGunDelSol1", typeof(ChipGunDelSol1)),
			("ChipRoll", typeof(ChipRoll)), ("ChipRush", typeof(ChipRush)),
			("ChipShockwave", typeof(ChipShockwaveBehavior)), ("ChipThunder", typeof(ChipThunderBehavior))})
		{
			// The layer is set before the Sound child is made, so that child is on layer 8 as
			// well. Each chip's clip is named after the chip.
			prefab("Chips/" + name, go => { go.layer = 8; sound(make("Sound", go), name); }, typeof(ChipBehavior), chip);
		}

		prefab("Attacks/Sword", mesh, typeof(swordBehavior));
		prefab("Attacks/wideSword", mesh, typeof(WideswordBehaviour));
		prefab("Attacks/longSword", mesh, typeof(LongswordBehaviour));
		prefab("Attacks/lifeSword", mesh, typeof(LifeSwordBehavior));
		prefab("Attacks/fireSword", mesh, typeof(fireSwordBehavior));
		prefab("Attacks/fireBlade", mesh, typeof(fireBladeBehavior));
		prefab("Attacks/aquaSword", mesh, typeof(aquaSwordBehavior));
		prefab("Attacks/aquaBlade", mesh, typeof(aquaBladeBehavior));
		prefab("Attacks/FighterSword", mesh, typeof(FighterSwordBehavior));
		prefab("Attacks/cannon", go => { part("Flash", go); part("Cannon", go); }, typeof(CannonBehavior));
		prefab("Attacks/vulcan", go =>
		{
			// Seven barrels, named Barrel0 to Barrel6.
			for(int i = 0; i < 7; i++)
			{
				part("Barrel" + i, go);
			}
			sound(make("Sound", go), "vulcan");
		}, typeof(VulcanBehavior));
		prefab("Attacks/gundelsol", go => { part("Gun", go); sound(make("Sound", go), "gundelsol"); }, typeof(GundelsolBehavior));
		prefab("Attacks/sunlight", own, typeof(sunlightBehavior));
		prefab("Attacks/dmg", go => { look(go, 1); sound(go, "hit"); }, typeof(BustershotBehavior));
		prefab("Attacks/minibomb", mesh, typeof(tossedObjectBehavior), typeof(MiniBomb));
		prefab("Attacks/AirHoc", mesh, typeof(airhocBehavior));
		prefab("Attacks/pickAxe", mesh, typeof(pickBehavior));
		prefab("Attacks/shockwave", go => { clips(go, "Default Take:.5"); part("Wave", go); sound(make("Sound", go), "shockwave"); }, typeof(ShockwaveBehaviour));
		prefab("Attacks/thunderBall", go => { part("Lite", go); part("Ball", go); }, typeof(thunderBehavior));
		prefab("Attacks/FireTower", mesh, typeof(FireTowerBehavior));
		prefab("Attacks/FireRing", mesh, typeof(FireRingBehavior));
		prefab("Attacks/Arrow", mesh, typeof(ArrowBehavior));
		prefab("Attacks/elecring", mesh, typeof(elecringBehavior));
		prefab("Attacks/protoshield", go => look(go, 2), typeof(protoshieldBehavior));
		prefab("Attacks/reticle", mesh, typeof(ReticleBehaviour));

		prefab("Effects/explosion", go => { part("Flash", go); part("Smoke", go); }, typeof(ExplosionBehavior));
		prefab("Effects/warping", go => { part("WarpIn", go); part("WarpOut", go); }, typeof(WarpBehavior));
		prefab("Effects/blastCylinder", mesh, typeof(BlastBehavior));
		prefab("Effects/HealEffect", own, typeof(HealEffectBehavior));
		prefab("Effects/HitEffect", own, typeof(HitEffectBehavior));
		prefab("Effects/VirusDeath", mesh, typeof(VirusDeathBehavior));

		prefab("Other/LevelData", go => {}, typeof(PersistentLevelData));
		prefab("Other/Roll", go =>
		{
			clips(go, "chipstart:.5,chipattack:.5,chipend:.5");
			part("RollAttackPlane", go);
			// Roll's hair gets a skinned renderer and no MeshFilter.
			look<SkinnedMeshRenderer>(make("RollHair", go), 1);
		}, typeof(RollChipBehavior));
		prefab("Other/Rush", go => { clips(go, "Start:.5,Idle:.5,Slash:.5"); part("Body", go); }, typeof(RushBehavior));

		prefab("Menu/MegaNavi", go => part("Body", go), typeof(MegaNaviBehavior), typeof(MenuNaviBehavior));
		prefab("Menu/Pillar", go => look(go, 2), typeof(PillarBehavior));
		prefab("Menu/StartPillar", go => look(go, 2), typeof(PillarBehavior));
		prefab("Menu/pillarLine", own, typeof(PillarLineBehavior));
		prefab("Menu/LevelKey", mesh, typeof(KeyBehavior));
	}

	/// <summary>
	/// The navi: arm bone, buster, sword and arm parts, the hand bone the pick holds on to, the
	/// animation clips the chips and PlayerBehavior play.
	/// </summary>
	static void navi(GameObject go)
	{
		// Set first so that forearm_r and its parts, made below, copy layer 8.
		go.layer = 8;
		go.GetComponent<PlayerBehavior>().naviName = "Mega";
		// Lengths are in seconds. PlayerBehavior.shoot keeps busy for Shoot's 0.3 s, and
		// playAction keeps it for the Slash, Pick or Throwing length.
		clips(go, "Idle:1,Shoot:.3,ChipShoot:.6,Slash:.5,Throwing:.6,Pick:.6");
		part("Body", go);
		// forearm_r has no renderer of its own; Buster, Sword and Arm are its visible children.
		GameObject arm = make("forearm_r", go);
		part("Buster", arm);
		part("Sword", arm);
		part("Arm", arm);
		make("Bone_014", arm);
	}

	static void prefab(string path, Action<GameObject> fill, params System.Type[] parts)
	{
		// "Viruses/Canodumb2" gives the root name "Canodumb2". The builder runs make before fill,
		// so fill can already set fields on the added components, as the virus fill does on
		// EnemyBehavior.
		string name = path.Substring(path.LastIndexOf('/') + 1);
		Host.RegisterPrefab("Prefabs/" + path, () =>
		{
			GameObject go = make(name, null, parts);
			fill(go);
			return go;
		});
	}

	/// <summary>
	/// An object with the components, under parent and on its layer.
	/// </summary>
	static GameObject make(string name, GameObject parent, params System.Type[] parts)
	{
		GameObject go = new GameObject(name);
		// A root keeps a new object's default layer. A child copies its parent's layer only here,
		// so later changes to the parent do not reach it.
		if(parent != null)
		{
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
		}
		foreach(System.Type t in parts)
		{
			go.AddComponent(t);
		}
		return go;
	}

	/// <summary>
	/// An object that is seen: a mesh and a renderer with one material.
	/// </summary>
	static GameObject part(string name, GameObject parent, params System.Type[] parts)
	{
		GameObject go = make(name, parent, parts);
		look(go, 1);
		return go;
	}

	static void look(GameObject go, int materials)
	{
		go.AddComponent<MeshFilter>();
		look<MeshRenderer>(go, materials);
	}

	static void look<T>(GameObject go, int materials) where T : Renderer
	{
		// Each slot gets its own new Material, so no two renderers built here share one.
		Material[] m = new Material[materials];
		for(int i = 0; i < materials; i++)
		{
			m[i] = new Material(Shader.Find("Unlit With Shadows"));
		}
		go.AddComponent<T>().materials = m;
	}

	/// <summary>
	/// An Animation with the clips "name:length,..."; the first is its default clip.
	/// </summary>
	static void clips(GameObject go, string list)
	{
		Animation a = go.AddComponent<Animation>();
		// "Idle:1,Attack:.8" gives Idle 1 s and Attack 0.8 s. The invariant culture keeps ".8"
		// parsing the same under any locale.
		foreach(string c in list.Split(','))
		{
			string[] w = c.Split(':');
			AnimationClip clip = new AnimationClip { length = float.Parse(w[1], CultureInfo.InvariantCulture) };
			a.AddClip(clip, w[0]);
		}
	}

	static AudioSource sound(GameObject go, string clip, int seconds = 1)
	{
		AudioSource s = go.AddComponent<AudioSource>();
		// seconds * 1000 samples at 1000 Hz gives a clip of that many seconds: 60 for the battle
		// music, 1 otherwise.
		s.clip = AudioClip.Create(clip, seconds * 1000, 1, 1000, false);
		return s;
	}
}
