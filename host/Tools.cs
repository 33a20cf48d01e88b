using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The caller of the jobs that only a caller or the editor reaches, started by a switch instead
/// of the normal start: "-editor SCENE" (the edit-time helpers on a scene of placed objects:
/// placing, clusters or atlas), "-analytics ACCOUNT DOMAIN PAGE [CATEGORY ACTION LABEL VALUE]"
/// (an analytics request) and "-traffic AREA" (an area's traffic file and the area matches
/// written and read back). Each prints what was done.
/// </summary>
public static class Tools
{
	static readonly List<GameObject> s_Roots = new List<GameObject>();

	/// <summary>
	/// Runs the switch found in the arguments; false when there is none.
	/// </summary>
	public static bool Run(string[] args)
	{
		int at = Array.IndexOf(args, "-editor");
		if (at >= 0 && at + 1 < args.Length)
		{
			Editor(args[at + 1]);
			return true;
		}
		at = Array.IndexOf(args, "-analytics");
		if (at >= 0 && at + 3 < args.Length)
		{
			GoogleAnalyticsHelper.Settings(args[at + 1], args[at + 2]);
			if (at + 7 < args.Length)
			{
				int value;
				if (!int.TryParse(args[at + 7], out value))
				{
					Console.WriteLine("analytics: the value " + args[at + 7] + " is not a number");
					return true;
				}
				GoogleAnalyticsHelper.LogEvent(args[at + 3], args[at + 4], args[at + 5], args[at + 6], value);
			}
			else
			{
				GoogleAnalyticsHelper.LogPage(args[at + 3]);
			}
			foreach (string url in EngineHost.WWWRequests)
			{
				Console.WriteLine("analytics: " + url);
			}
			return true;
		}
		at = Array.IndexOf(args, "-traffic");
		if (at >= 0 && at + 1 < args.Length)
		{
			Traffic(args[at + 1]);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The editor: builds the scene with Application.isEditor set and runs frames (the helpers do
	/// their edit-time work), draws the gizmos (waypoints snap to the ground there), presses the
	/// helpers' inspector buttons and prints every object of the scene.
	/// </summary>
	static void Editor(string scene)
	{
		EngineHost.IsEditor = true;
		EngineHost.RegisterScene(scene, delegate { BuildScene(scene); });
		EngineHost.LoadScene(scene);
		EngineHost.Frames(2);
		foreach (GameObject go in s_Roots)
		{
			go.BroadcastMessage("OnDrawGizmos", null, SendMessageOptions.DontRequireReceiver);
		}
		foreach (LevelObjectVariation variation in Object.FindObjectsOfType(typeof(LevelObjectVariation)))
		{
			variation.Apply();
		}
		foreach (LineCluster line in Object.FindObjectsOfType(typeof(LineCluster)))
		{
			line.Setup();
		}
		foreach (AtlasMapping mapping in Object.FindObjectsOfType(typeof(AtlasMapping)))
		{
			// Without an atlas of its own, the object takes the one the level assets pack its texture in.
			if (mapping.sourceTexture == null)
			{
				mapping.sourceTexture = LevelAssets.Instance.additionalAtlases[0].GetAtlasLookup()[(Texture2D)mapping.renderer.sharedMaterial.mainTexture];
			}
			mapping.FindTexturesInAtlas();
			mapping.Apply();
		}
		foreach (LevelEditorAd ad in Object.FindObjectsOfType(typeof(LevelEditorAd)))
		{
			ad.ApplyAtlasTexture();
		}
		EngineHost.Frames(1);
		foreach (GameObject go in s_Roots)
		{
			Print(go.transform, "");
		}
	}

	/// <summary>
	/// The scene: a ground (a street surface whose top is at y = 2) and the objects of the named set.
	/// </summary>
	static void BuildScene(string scene)
	{
		s_Roots.Clear();
		GameObject ground = Place("ground", new Vector3(0f, 1.5f, 0f), null);
		ground.layer = (int)Layers.SrfStreets;
		ground.AddComponent<BoxCollider>().size = new Vector3(400f, 1f, 400f);
		if (scene == "placing")
		{
			GameObject rock = Place("rock", new Vector3(10f, 20f, 0f), null);
			rock.AddComponent<MeshRenderer>();
			LevelObjectModifier modifier = rock.AddComponent<LevelObjectModifier>();
			modifier.height_adjustment = true;
			modifier.random_rotation = true;
			modifier.floor_offset = 0.1f;

			LevelEditorProp prop = Place("bench", new Vector3(20f, -5f, 0f), null).AddComponent<LevelEditorProp>();
			prop.height_adjustment = true;
			prop.noHeightOffset = true;

			LevelObjectPlaceOnGround sign = Place("sign", new Vector3(30f, 9f, 0f), null).AddComponent<LevelObjectPlaceOnGround>();
			sign.ground = LayerManager.CreateInclusiveMask(Layers.SrfStreets);
			sign.doUpdate = true;
			sign.floor_offset = 0.2f;

			GameObject tree = Place("tree", new Vector3(40f, 0f, 0f), null);
			tree.AddComponent<MeshRenderer>();
			LevelEditorTree treeHelper = tree.AddComponent<LevelEditorTree>();
			treeHelper.random_scale = true;
			treeHelper.random_rotation = true;
			treeHelper.height_adjustment = true;
			treeHelper.normal_adjustment = true;
			treeHelper.useRenderBounds = true;

			GameObject bush = Place("bush", new Vector3(50f, 2f, 0f), null);
			bush.AddComponent<MeshFilter>().sharedMesh = Art<Mesh>("Meshes/bush");
			bush.AddComponent<MeshRenderer>().sharedMaterial = Art<Material>("Materials/bush");
			LevelObjectVariation variation = bush.AddComponent<LevelObjectVariation>();
			variation.baseScale = Vector3.one;
			variation.randomScaleMin = 0.5f;
			variation.randomScaleMax = 1.5f;
			variation.randomAngleY = true;
			variation.randomizeMaterial = new Material[0];
			variation.variationSets = new LevelObjectVariationSet[2];
			variation.variationSets[0] = new LevelObjectVariationSet();
			variation.variationSets[0].mesh = Art<Mesh>("Meshes/bush_round");
			variation.variationSets[0].material = Art<Material>("Materials/bush_green");
			variation.variationSets[1] = new LevelObjectVariationSet();
			variation.variationSets[1].mesh = Art<Mesh>("Meshes/bush_tall");
			variation.variationSets[1].material = Art<Material>("Materials/bush_autumn");

			GameObject root = Place("_TileBuilder", Vector3.zero, null);
			root.AddComponent<TileBuilder>().rayMask = LayerManager.CreateInclusiveMask(Layers.SrfStreets);
			WayPoint first = Waypoint("waypoint_1", new Vector3(60f, 7f, 0f), root.transform);
			WayPoint second = Waypoint("waypoint_2", new Vector3(60f, 7f, 10f), root.transform);
			first.wayPoints = new WayPoint[] { second };
			second.previousWayPoint = first;
		}
		else if (scene == "clusters")
		{
			GameObject post = Place("post", new Vector3(0f, -20f, 0f), null);
			post.AddComponent<MeshRenderer>();
			GameObject fence = Place("fence", new Vector3(0f, 0f, 50f), null);
			Transform nodes = Place("nodes", fence.transform.position, fence.transform).transform;
			Place("node_1", new Vector3(0f, 0f, 50f), nodes);
			Place("node_2", new Vector3(10f, 0f, 50f), nodes);
			Place("node_3", new Vector3(10f, 0f, 60f), nodes);
			LineCluster line = fence.AddComponent<LineCluster>();
			line.prefabs = new GameObject[] { post };
			line.parallels = 1;
			line.segmentSubdivision = 2;

			GameObject grove = Place("grove", new Vector3(50f, 0f, 50f), null);
			Transform box = Place("box", grove.transform.position, grove.transform).transform;
			box.localScale = new Vector3(20f, 1f, 20f);
			AreaCluster area = grove.AddComponent<AreaCluster>();
			area.box = box;
			area.count = 4;
			area.children = new Transform[area.count];
			for (int i = 0; i < area.count; i++)
			{
				area.children[i] = Place("shrub_" + (i + 1), grove.transform.position, grove.transform).transform;
			}
			area.updatePositions = true;
			area.updateChildren = true;
		}
		else if (scene == "atlas")
		{
			AtlasTexture atlas = Place("atlas", Vector3.zero, null).AddComponent<AtlasTexture>();
			atlas.material = Art<Material>("Atlases/level");
			atlas.textureNames = new string[] { "Textures/brick", "Textures/roof", "Textures/ad_cola", "Textures/ad_tyres" };
			atlas.areas = new Rect[]
			{
				new Rect(0f, 0f, 0.5f, 0.5f), new Rect(0.5f, 0f, 0.5f, 0.5f), new Rect(0f, 0.5f, 0.5f, 0.5f), new Rect(0.5f, 0.5f, 0.5f, 0.5f)
			};

			// The level assets: an atlas container whose group packs brick and roof into the atlas.
			GameObject assets = Place("_LevelBuilderAssets", Vector3.zero, null);
			AtlasContainer container = assets.AddComponent<AtlasContainer>();
			container.atlasGroups = new TextureDatabaseGroup[] { new TextureDatabaseGroup() };
			container.atlasGroups[0].atlasLists = new TextureDatabaseAtlasPackList[] { new TextureDatabaseAtlasPackList() };
			container.atlasGroups[0].atlasLists[0].atlas = atlas;
			container.atlasGroups[0].atlasLists[0].textures = new Texture2D[] { Art<Texture2D>("Textures/brick"), Art<Texture2D>("Textures/roof") };
			assets.AddComponent<LevelAssets>().additionalAtlases = new AtlasContainer[] { container };

			Quads("house", new Vector3(0f, 2f, 20f), null, "brick", "roof").AddComponent<AtlasMapping>().sourceTexture = atlas;
			Quads("shed", new Vector3(10f, 2f, 20f), null, "roof", "brick").AddComponent<AtlasMapping>();

			GameObject billboard = Place("billboard", new Vector3(20f, 2f, 20f), null);
			LevelEditorAd ad = billboard.AddComponent<LevelEditorAd>();
			ad.sourceTexture = atlas;
			ad.texturesUsed = new string[] { "Textures/ad_cola", "Textures/ad_tyres" };
			ad.adObject = Quads("board", billboard.transform.position, billboard.transform, "ad_blank");
		}
		else
		{
			Console.WriteLine("editor: no scene " + scene + " (placing, clusters, atlas)");
		}
	}

	/// <summary>
	/// A new object at the world position, under the parent or a root of the scene.
	/// </summary>
	static GameObject Place(string name, Vector3 position, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = position;
		if (parent == null)
		{
			s_Roots.Add(go);
		}
		return go;
	}

	/// <summary>
	/// A waypoint of the tile builder, with no next waypoints yet.
	/// </summary>
	static WayPoint Waypoint(string name, Vector3 position, Transform parent)
	{
		GameObject go = Place(name, position, parent);
		WayPoint waypoint = go.AddComponent<WayPoint>();
		waypoint.wayPoints = new WayPoint[0];
		go.AddComponent<TileBuilder_Waypoint>();
		return waypoint;
	}

	/// <summary>
	/// An object whose mesh has one quad per texture, each its own sub-mesh drawn with a material
	/// showing "Textures/" + that texture; the uvs of quad k span 0 to k + 1 (a texture tiled).
	/// </summary>
	static GameObject Quads(string name, Vector3 position, Transform parent, params string[] textures)
	{
		GameObject go = Place(name, position, parent);
		Mesh mesh = new Mesh();
		mesh.name = name;
		Vector3[] vertices = new Vector3[textures.Length * 4];
		Vector2[] uv = new Vector2[vertices.Length];
		Material[] materials = new Material[textures.Length];
		mesh.subMeshCount = textures.Length;
		for (int k = 0; k < textures.Length; k++)
		{
			for (int j = 0; j < 4; j++)
			{
				uv[k * 4 + j] = new Vector2(j == 1 || j == 2 ? k + 1 : 0, j >= 2 ? k + 1 : 0);
				vertices[k * 4 + j] = new Vector3(uv[k * 4 + j].x, uv[k * 4 + j].y, k);
			}
			materials[k] = Art<Material>("Materials/" + textures[k]);
			materials[k].mainTexture = Art<Texture2D>("Textures/" + textures[k]);
		}
		mesh.vertices = vertices;
		mesh.uv = uv;
		for (int k = 0; k < textures.Length; k++)
		{
			mesh.SetTriangles(new int[] { k * 4, k * 4 + 1, k * 4 + 2, k * 4, k * 4 + 2, k * 4 + 3 }, k);
		}
		mesh.RecalculateBounds();
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		go.AddComponent<MeshRenderer>().sharedMaterials = materials;
		return go;
	}

	/// <summary>
	/// The art asset of the path: a blank placeholder named after it.
	/// </summary>
	static T Art<T>(string path) where T : Object
	{
		return (T)Resources.Load(path, typeof(T));
	}

	/// <summary>
	/// Prints an object and its children: position, rotation, scale, scripts ("off" when
	/// disabled), mesh with sub-mesh count and uvs, materials.
	/// </summary>
	static void Print(Transform t, string indent)
	{
		string line = "editor: " + indent + t.name + " at " + V(t.position) + " rotation " + V(t.eulerAngles) + " scale " + V(t.localScale);
		foreach (MonoBehaviour script in t.GetComponents<MonoBehaviour>())
		{
			line += " " + script.GetType().Name + (script.enabled ? "" : " off");
		}
		MeshFilter filter = t.GetComponent<MeshFilter>();
		if (filter != null && filter.sharedMesh != null)
		{
			line += " mesh " + filter.sharedMesh.name + " submeshes " + filter.sharedMesh.subMeshCount + (filter.sharedMesh.uv.Length > 0 ? " uv" : "");
			foreach (Vector2 uv in filter.sharedMesh.uv)
			{
				line += " " + F(uv.x) + "," + F(uv.y);
			}
		}
		if (t.renderer != null)
		{
			line += " materials";
			foreach (Material material in t.renderer.sharedMaterials)
			{
				line += " " + (material != null ? material.name : "none");
			}
		}
		Console.WriteLine(line);
		for (int i = 0; i < t.childCount; i++)
		{
			Print(t.GetChild(i), indent + "  ");
		}
	}

	static string V(Vector3 v)
	{
		return "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")";
	}

	static string F(float f)
	{
		// Adding 0 turns -0 into 0.
		return (f + 0f).ToString("0.##", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The traffic tools: the areas as the game reads them from the shipped level (with the
	/// neighbours their prefabs name), the area's traffic file and the matches written by the
	/// editor's writer into the data folder's Level/ (compared with the shipped files), then read
	/// back by the game's readers and printed. An area that is not a number of the level has no
	/// traffic file.
	/// </summary>
	static void Traffic(string areaNumber)
	{
		BuildManager.Initialize(null);
		string shipped = BuildManager.LevelPath;
		int id;
		bool number = int.TryParse(areaNumber, NumberStyles.None, CultureInfo.InvariantCulture, out id);
		string file = "traffic/area" + (number ? id.ToString("d3") : areaNumber) + ".trf";
		LevelManager.LevelAreas = new LevelArea[LevelManager.areaCount];
		for (int a = 0; a < LevelManager.areaCount; a++)
		{
			LevelManager.LevelAreas[a] = LoadArea(a);
		}
		if (!number || id >= LevelManager.areaCount || !LevelManager.LevelAreas[id].hasTrafficData)
		{
			Console.WriteLine("traffic: no traffic file " + shipped + file);
			return;
		}
		BuildManager.LevelPath = Application.persistentDataPath + "/Level/";
		Directory.CreateDirectory(BuildManager.LevelPath + "traffic");
		TrafficSerializer.WriteDataForArea(LevelManager.LevelAreas[id], BuildManager.LevelPath + file);
		TrafficSerializer.WriteMatches();
		foreach (string name in new string[] { file, "traffic/matches.trf" })
		{
			byte[] written = File.ReadAllBytes(BuildManager.LevelPath + name);
			bool same = File.Exists(shipped + name) && Convert.ToBase64String(File.ReadAllBytes(shipped + name)) == Convert.ToBase64String(written);
			Console.WriteLine("traffic: wrote " + name + " (" + written.Length + " bytes), same as shipped: " + same);
		}

		LevelArea area = LoadArea(id);
		TrafficSerializer.ReadMatches();
		IList segments = area.streetSegments;
		IList waypoints = area.waypointsRuntime;
		IList rules = area.ruleObjects;
		Console.WriteLine("traffic: read back area " + id + ": " + segments.Count + " segments, " + waypoints.Count + " waypoints, "
			+ rules.Count + " rules, " + area.trafficLights.Length + " lights, " + area.parkingLots.Length + " parking slots, spawning segments "
			+ Ids(area.spawningSegments, segments) + ", car entries " + Ids(area.carEntrys, waypoints) + ", car exits " + Ids(area.carExits, waypoints)
			+ ", pedestrian entries " + Ids(area.passantEntrys, waypoints) + ", pedestrian exits " + Ids(area.passantExits, waypoints));
		foreach (StreetSegmentRuntime s in segments)
		{
			Console.WriteLine("segment " + s.segmentID + ": area " + s.areaID + ", speed " + F(s.speedLimit) + ", one way " + s.isOneWay
				+ ", motorway " + s.isMotorWay + ", spawning " + s.allowSpawning + ", overtaking " + s.allowOvertaking + ", center " + V(s.center)
				+ ", adjacent " + Ids(s.adjacentSegments, segments) + ", waypoints " + Ids(s.wayPoints, waypoints)
				+ ", entries " + Ids(s.entryPoints, waypoints) + ", rules " + Ids(s.waypointRules, rules));
		}
		foreach (WaypointRuntime w in waypoints)
		{
			Console.WriteLine("waypoint " + waypoints.IndexOf(w) + ": segment " + w.streetSegmentID + ", " + w.lane + " at " + V(w.position)
				+ ", previous " + Ids(new object[] { w.previousWayPoint }, waypoints) + ", next " + Ids(w.wayPoints, waypoints)
				+ ", entry " + w.isEntryPoint + ", exit " + w.isExitPoint + ", light " + w.ruleTrafficLight + ", parking slot " + w.ruleParkingSlot
				+ ", stop " + w.ruleStopNode + ", reverse " + w.ruleReverse
				+ ", rules " + Ids(new object[] { w.ruleBusStop, w.ruleLeftTurning, w.ruleYieldRightOfWay }, rules));
		}
		foreach (RuleRuntime r in rules)
		{
			string line = "rule " + rules.IndexOf(r) + ": " + r.ruleType + " (" + r.GetType().Name + ") at waypoint " + Ids(new object[] { r.wayPoint }, waypoints);
			if (r is RuleRuntime_YieldRightOfWay)
			{
				RuleRuntime_YieldRightOfWay y = (RuleRuntime_YieldRightOfWay)r;
				line += ", wait " + F(y.waitTime) + ", watch " + Ids(y.watchPoints, waypoints) + ", crossing " + Ids(y.crossingPoints, waypoints);
			}
			else if (r is RuleRuntime_LeftTurning)
			{
				line += ", wait " + F(((RuleRuntime_LeftTurning)r).waitTime) + ", has to wait " + ((RuleRuntime_LeftTurning)r).hasToWait;
			}
			else if (r is RuleRuntime_TrafficLight)
			{
				line += ", light " + Ids(new object[] { ((RuleRuntime_TrafficLight)r).trafficLight }, area.trafficLights);
			}
			Console.WriteLine(line);
		}
		foreach (TrafficLight l in area.trafficLights)
		{
			Console.WriteLine("light " + Array.IndexOf(area.trafficLights, l) + ": " + l.state + " at " + V(l.position) + ", rotation " + V(l.rotation)
				+ ", lamps " + string.Join(" ", l.lightsType));
		}
		foreach (ParkingSlot p in area.parkingLots)
		{
			Console.WriteLine("parking slot " + Array.IndexOf(area.parkingLots, p) + ": " + V(p.position) + ", rotation " + F(p.rotation)
				+ ", long vehicle " + p.forLongVehicle);
		}
		foreach (List<TrafficAreaMatchSet> sets in TrafficManager.AreaMatches.Values)
		{
			foreach (TrafficAreaMatchSet set in sets)
			{
				Console.WriteLine("match: area " + set.sourceAreaID + " to area " + set.lookupAreaID + ", cars " + string.Join(" ", set.carTargets)
					+ ", pedestrians " + string.Join(" ", set.passantTargets));
			}
		}
	}

	/// <summary>
	/// A level area read as the game reads it (LevelArea.Initialize, from BuildManager.LevelPath),
	/// with the neighbours its shipped prefab names.
	/// </summary>
	static LevelArea LoadArea(int id)
	{
		LevelArea prefab = (LevelArea)Resources.Load("Levels/area" + id.ToString("d3"), typeof(LevelArea));
		LevelArea area = new GameObject("area" + id.ToString("d3")).AddComponent<LevelArea>();
		area.areaID = id;
		area.adjacentAreas = prefab != null ? prefab.adjacentAreas : new int[0];
		area.Initialize();
		return area;
	}

	/// <summary>
	/// The indices of the items in the list ("-" for null, "none" for no items).
	/// </summary>
	static string Ids(IList items, IList all)
	{
		if (items == null || items.Count == 0)
		{
			return "none";
		}
		string ids = "";
		foreach (object item in items)
		{
			ids += (ids.Length > 0 ? " " : "") + (item != null ? all.IndexOf(item).ToString() : "-");
		}
		return ids;
	}
}
