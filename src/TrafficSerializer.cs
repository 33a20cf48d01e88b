/*
 * Flattens a level area's traffic graph into a binary file and rebuilds it, with every object
 * reference replaced by a position in four static lists. WriteDataForArea fills the lists from the
 * area, writes their counts and one type byte per rule, then writes lights, segments, waypoints,
 * rules, parking lots and the area's link arrays through the per-record writers. ReadDataForArea
 * creates every empty object first, so any index, earlier or later in the file, resolves at once;
 * it then fills the objects in the same order and copies the lists back into the area.
 * WriteMatches and ReadMatches separately store, for each pair of adjacent areas, the ints
 * returned by TrafficManager.FindMatchingWaypoints, and regroup them by source area on load.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Writes and reads one level area's traffic data (a binary file) and the cross-area match table.
/// Object links are stored as indices into the static buffers, so the buffers must be filled before
/// any Write or Read method runs.
/// </summary>
public class TrafficSerializer
{
   
	/// <summary>
	/// These lists are shared static state: WriteDataForArea and ReadDataForArea replace them, and
	/// every helper resolves indices against whichever lists were set last, so a helper called on
	/// its own uses the previous area's lists.
	/// </summary>
	public static List<StreetSegmentRuntime> segmentBuffer;
	public static List<WaypointRuntime> wpBuffer;
    public static List<RuleRuntime> ruleBuffer;
	public static List<TrafficLight> trafficlightBuffer;
	
    /// <summary>
    /// Field order here must match ReadSegment exactly. Each link array is a count followed by one
    /// int per entry, with -1 for a null entry: two adjacent segments where the second is null
    /// write 2, the first one's index, then -1.
    /// </summary>
    public static void WriteSegment(BinaryWriter writer, StreetSegmentRuntime seg)
    {
        writer.Write(seg.areaID);
        writer.Write(seg.segmentID);
        writer.Write(seg.isMotorWay);
        writer.Write(seg.isOneWay);
        writer.Write(seg.speedLimit);
        writer.Write(seg.allowSpawning);
        writer.Write(seg.allowOvertaking);
        // The center is written as three floats in x, y, z order.
        writer.Write(seg.center.x);
        writer.Write(seg.center.y);
        writer.Write(seg.center.z);

        writer.Write(seg.adjacentSegments.Length);
        for (int i = 0; i < seg.adjacentSegments.Length; i++)
        {
            if (seg.adjacentSegments[i] == null)
                writer.Write(-1);
            else
                writer.Write(segmentBuffer.IndexOf(seg.adjacentSegments[i]));
        }
        writer.Write(seg.wayPoints.Length);
        for (int i = 0; i < seg.wayPoints.Length; i++)
        {
            if (seg.wayPoints[i] == null)
                writer.Write(-1);
            else
                writer.Write(wpBuffer.IndexOf(seg.wayPoints[i]));
        }
        writer.Write(seg.entryPoints.Length);
        for (int i = 0; i < seg.entryPoints.Length; i++)
        {
            if (seg.entryPoints[i] == null)
                writer.Write(-1);
            else
                writer.Write(wpBuffer.IndexOf(seg.entryPoints[i]));
        }
        writer.Write(seg.waypointRules.Length);
        for (int i = 0; i < seg.waypointRules.Length; i++)
        {
            if (seg.waypointRules[i] == null)
                writer.Write(-1);
            else
                writer.Write(ruleBuffer.IndexOf(seg.waypointRules[i] as RuleRuntime));
        }

    }

    /// <summary>
    /// Field order must match ReadWaypoint. The lane is narrowed to one byte, so laneType values
    /// must fit in 0 to 255.
    /// </summary>
    public static void WriteWaypoint(BinaryWriter writer, WaypointRuntime wp)
    {
        writer.Write(wp.areaID);
        writer.Write(wp.streetSegmentID);
        writer.Write(wp.isEntryPoint);
        writer.Write(wp.isExitPoint);
        writer.Write(wp.special1);
        writer.Write(wp.special2);
        writer.Write((byte) wp.lane);
        writer.Write(wp.position.x);
        writer.Write(wp.position.y);
        writer.Write(wp.position.z);

        writer.Write(wp.direction.x);
        writer.Write(wp.direction.y);
        writer.Write(wp.direction.z);

        // The single links previousWayPoint and overTakeCheck are each one wpBuffer index, or -1
        // for null.
        if (wp.previousWayPoint == null)
            writer.Write(-1);
        else
            writer.Write(wpBuffer.IndexOf(wp.previousWayPoint));

        if (wp.overTakeCheck == null)
            writer.Write(-1);
        else
            writer.Write(wpBuffer.IndexOf(wp.overTakeCheck));

        writer.Write(wp.wayPoints.Length);
        for (int i = 0; i < wp.wayPoints.Length; i++)
        {
            if (wp.wayPoints[i] == null)
                writer.Write(-1);
            else
                writer.Write(wpBuffer.IndexOf(wp.wayPoints[i]));
        }
        // These four are plain values, not buffer indices. On read, ruleTrafficLight is used to
        // index trafficlightBuffer, and ruleParkingSlot indexes the area's parking lots.
        writer.Write(wp.ruleReverse);
		writer.Write(wp.ruleStopNode);
		writer.Write(wp.ruleTrafficLight);
		writer.Write(wp.ruleParkingSlot);
		
        // The three typed rule links are ruleBuffer indices. ReadWaypoint casts them back, so
        // reading throws InvalidCastException if the rule at that index was created as a different
        // subclass.
        if (wp.ruleBusStop == null)
            writer.Write(-1);
        else
            writer.Write(ruleBuffer.IndexOf((RuleRuntime)wp.ruleBusStop));

        if (wp.ruleLeftTurning == null)
            writer.Write(-1);
        else
            writer.Write(ruleBuffer.IndexOf((RuleRuntime)wp.ruleLeftTurning));

        if (wp.ruleYieldRightOfWay == null)
            writer.Write(-1);
        else 
            writer.Write(ruleBuffer.IndexOf((RuleRuntime)wp.ruleYieldRightOfWay));
    }
    /// <summary>
    /// Every rule starts with its waypoint index. Only YieldRightOfWay and LeftTurning add fields
    /// after it. The rule type is not written here because the header of WriteDataForArea carries
    /// it.
    /// </summary>
    public static void WriteRule(BinaryWriter writer, RuleRuntime rule)
    {
        if (rule.wayPoint == null)
            writer.Write(-1);
        else
            writer.Write(wpBuffer.IndexOf(rule.wayPoint));

        if (rule.ruleType == ruleType.YieldRightOfWay)
        {
            RuleRuntime_YieldRightOfWay yield = (RuleRuntime_YieldRightOfWay)rule;
            writer.Write(yield.waitTime);
            writer.Write(yield.usePreviousWaypoint);

            // A null watch array (as ReadRule gives for a count of 0) is written as a count of 0.
            writer.Write(yield.watchPoints != null ? yield.watchPoints.Length : 0);
            for (int i = 0; yield.watchPoints != null && i < yield.watchPoints.Length; i++)
            {
                if (yield.watchPoints[i] == null)
                    writer.Write(-1);
                else
                    writer.Write(wpBuffer.IndexOf(yield.watchPoints[i]));
            }

            // A null or empty crossing array is written as a count of 0 with no entries.
            if (yield.crossingPoints == null || yield.crossingPoints.Length < 1)
                writer.Write(0);
            else
            {
                writer.Write(yield.crossingPoints.Length);
                for (int i = 0; i < yield.crossingPoints.Length; i++)
                {
                    if (yield.crossingPoints[i] == null)
                        writer.Write(-1);
                    else
                        writer.Write(wpBuffer.IndexOf(yield.crossingPoints[i]));
                }
            }
        }
        else if (rule.ruleType == ruleType.LeftTurning)
        {
            // A left-turning rule adds one float and two bools.
            RuleRuntime_LeftTurning left = (RuleRuntime_LeftTurning)rule;
            writer.Write(left.waitTime);
            writer.Write(left.usePreviousWaypoint);
            writer.Write(left.hasToWait);
        }

    }
    /// <summary>
    /// The rule must already be the subclass that its ruleType names, as CreateRule makes it,
    /// because the casts below assume that. The same object is filled and returned.
    /// </summary>
    public static RuleRuntime ReadRule(BinaryReader reader, RuleRuntime rule)
    {
		int count;
	
        int index = reader.ReadInt32();
        // An out-of-range index is logged and leaves wayPoint unset. The int has already been
        // consumed, so the fields that follow still line up.
        if (index > -1)
        {
            if (index < wpBuffer.Count)
            {
                rule.wayPoint = wpBuffer[index];
            }
            else
                Debug.LogError("ReadRule() wp index out of bounds, " + index);
        }

        if (rule.ruleType == ruleType.YieldRightOfWay)
        {
            RuleRuntime_YieldRightOfWay yield = (RuleRuntime_YieldRightOfWay)rule;
            yield.waitTime = reader.ReadSingle();
            yield.usePreviousWaypoint = reader.ReadBoolean();

            count = reader.ReadInt32();

            // A count of 0 gives null rather than an empty array. WriteRule writes null back as 0,
            // so the round trip keeps it null.
            yield.watchPoints = count > 0 ? new WaypointRuntime[count] : null;
            if (count > 0)
            { 
	            for (int i = 0; i < yield.watchPoints.Length; i++)
	            {
	                index = reader.ReadInt32();
	                // Entries stored as -1 stay null in the new array.
	                if (index > -1)
	                {
	                    yield.watchPoints[i] = wpBuffer[index];
	                }
	            }
            }
            count = reader.ReadInt32();

            // Crossing points follow the same rule: 0 gives null, and -1 entries stay null.
            yield.crossingPoints = count > 0 ? new WaypointRuntime[count] : null;

            if (count > 0)
            {
                for (int i = 0; i < yield.crossingPoints.Length; i++)
                {
                    index = reader.ReadInt32();
                    if (index > -1)
                    {
                        yield.crossingPoints[i] = wpBuffer[index];
                    }
                }
            }


        }
        else if (rule.ruleType == ruleType.LeftTurning)
        {
            RuleRuntime_LeftTurning left = (RuleRuntime_LeftTurning)rule;
            left.waitTime = reader.ReadSingle();
            left.usePreviousWaypoint = reader.ReadBoolean();
            left.hasToWait = reader.ReadBoolean();
        }

        return rule;
    }


    /// <summary>
    /// Reads a segment as WriteSegment wrote it; the links are looked up in the buffers.
    /// </summary>
    public static void ReadSegment(BinaryReader reader, StreetSegmentRuntime seg)
    {
        seg.areaID = reader.ReadInt32();
        seg.segmentID = reader.ReadInt32();
        seg.isMotorWay = reader.ReadBoolean();
        seg.isOneWay = reader.ReadBoolean();
        seg.speedLimit = reader.ReadSingle();
        seg.allowSpawning = reader.ReadBoolean();
        seg.allowOvertaking = reader.ReadBoolean();
        // C# evaluates arguments left to right, so the three reads yield x, y and z in the order
        // they were written.
        seg.center = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());

        // The link arrays are read in WriteSegment's order. Changing the order on either side
        // misaligns every record that follows.
        seg.adjacentSegments = ReadLinks(reader, segmentBuffer);
        seg.wayPoints = ReadLinks(reader, wpBuffer);
        seg.entryPoints = ReadLinks(reader, wpBuffer);
        seg.waypointRules = ReadLinks(reader, ruleBuffer);
    }

    /// <summary>
    /// Reads a waypoint as WriteWaypoint wrote it; the links are looked up in the buffers.
    /// </summary>
    public static void ReadWaypoint(BinaryReader reader, WaypointRuntime wp)
    {
        wp.areaID = reader.ReadInt32();
        wp.streetSegmentID = reader.ReadInt32();
        wp.isEntryPoint = reader.ReadBoolean();
        wp.isExitPoint = reader.ReadBoolean();
        wp.special1 = reader.ReadBoolean();
        wp.special2 = reader.ReadBoolean();
        // The lane byte is cast straight back to laneType.
        wp.lane = (laneType)reader.ReadByte();
        wp.position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        wp.direction = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());

        wp.previousWayPoint = ReadLink(reader, wpBuffer);
        wp.overTakeCheck = ReadLink(reader, wpBuffer);
        wp.wayPoints = ReadLinks(reader, wpBuffer);

        wp.ruleReverse = reader.ReadBoolean();
        wp.ruleStopNode = reader.ReadInt32();
        wp.ruleTrafficLight = reader.ReadInt32();
        wp.ruleParkingSlot = reader.ReadInt32();

        // These casts throw if the indexed rule is not of the expected subclass.
        wp.ruleBusStop = (RuleRuntime_UtilityStop)ReadLink(reader, ruleBuffer);
        wp.ruleLeftTurning = (RuleRuntime_LeftTurning)ReadLink(reader, ruleBuffer);
        wp.ruleYieldRightOfWay = (RuleRuntime_YieldRightOfWay)ReadLink(reader, ruleBuffer);
    }

    /// <summary>
    /// Reads an index into the buffer; -1 gives null.
    /// </summary>
    static T ReadLink<T>(BinaryReader reader, List<T> buffer) where T : class
    {
        int index = reader.ReadInt32();
        // Any index of 0 or more is used directly, so an index past the buffer's end throws
        // ArgumentOutOfRangeException. Any negative value gives null.
        return index > -1 ? buffer[index] : null;
    }

    /// <summary>
    /// Reads a count and as many indices into the buffer; -1 gives a null entry.
    /// </summary>
    static T[] ReadLinks<T>(BinaryReader reader, List<T> buffer) where T : class
    {
        // The count read first sizes the array. A count of 0 gives an empty array, not null,
        // unlike ReadRule's arrays.
        T[] links = new T[reader.ReadInt32()];
        for (int i = 0; i < links.Length; i++)
        {
            links[i] = ReadLink(reader, buffer);
        }
        return links;
    }

    /// <summary>
    /// The rule object for a rule-type byte of the file header, with its ruleType set.
    /// </summary>
    static RuleRuntime CreateRule(ruleType type)
    {
        // Types without a case get a plain RuleRuntime. ruleType is set afterwards so that
        // ReadRule's type checks see it. For example, TrafficLight yields a
        // RuleRuntime_TrafficLight, which ReadDataForArea later casts.
        RuleRuntime rule;
        switch (type)
        {
            case ruleType.YieldRightOfWay: rule = new RuleRuntime_YieldRightOfWay(); break;
            case ruleType.LeftTurning: rule = new RuleRuntime_LeftTurning(); break;
            case ruleType.TrafficLight: rule = new RuleRuntime_TrafficLight(); break;
            case ruleType.Reverse: rule = new RuleRuntime_Reverse(); break;
            case ruleType.BusStop: rule = new RuleRuntime_UtilityStop(); break;
            case ruleType.StopNode: rule = new RuleRuntime_StopNode(); break;
            default: rule = new RuleRuntime(); break;
        }
        rule.ruleType = type;
        return rule;
    }
	
	public static void WriteTrafficlight (BinaryWriter writer, TrafficLight tl)
	{
		// The state takes one byte. The loop is driven by lightsType's length, and lightsPosition
		// and lightsRotation are indexed with the same i, so both must hold at least as many
		// entries. Each light takes 1 byte plus 6 floats, which is 25 bytes.
		writer.Write(((byte)tl.state));

		writer.Write(tl.position.x);
		writer.Write(tl.position.y);
		writer.Write(tl.position.z);

		writer.Write(tl.rotation.x);
		writer.Write(tl.rotation.y);
		writer.Write(tl.rotation.z);
		
		writer.Write(tl.lightsType.Length);
		for (int i = 0; i < tl.lightsType.Length; i++)
		{
			writer.Write(((byte)tl.lightsType[i]));
			
			writer.Write(tl.lightsPosition[i].x);
			writer.Write(tl.lightsPosition[i].y);
			writer.Write(tl.lightsPosition[i].z);
			
			writer.Write(tl.lightsRotation[i].x);
			writer.Write(tl.lightsRotation[i].y);
			writer.Write(tl.lightsRotation[i].z);
		}
	}
	
	/// <summary>
	/// Reads a light as WriteTrafficlight wrote it.
	/// </summary>
	public static void ReadTrafficlight (BinaryReader reader, TrafficLight tl)
	{
		tl.state = (TrafficLightState)reader.ReadByte();
		tl.position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
		tl.rotation = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());

		int count = reader.ReadInt32();
		// All three parallel arrays are sized by the same count, which keeps them aligned for
		// later indexing.
		tl.lightsType = new TrafficLightLightType[count];
		tl.lightsPosition = new Vector3[count];
		tl.lightsRotation = new Vector3[count];
		for (int i = 0; i < count; i++)
		{
			tl.lightsType[i] = (TrafficLightLightType)reader.ReadByte();
			tl.lightsPosition[i] = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
			tl.lightsRotation[i] = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
		}
	}
	
	/// <summary>
	/// The buffers are copied from the area's arrays, so each record's index equals its position in
	/// the area's array. FileMode.Create replaces any existing file at the path.
	/// </summary>
	public static void WriteDataForArea(LevelArea data, string path)
	{
		
		segmentBuffer = new List<StreetSegmentRuntime>(data.streetSegments);
		wpBuffer = new List<WaypointRuntime>(data.waypointsRuntime);
        ruleBuffer = new List<RuleRuntime>(data.ruleObjects);
        trafficlightBuffer = new List<TrafficLight>(data.trafficLights);
		
	
		
        Stream stream = File.Open(path, FileMode.Create);
        BinaryWriter writer = new BinaryWriter(stream);
		
		// The four counts come first so the reader can allocate every object before reading any
		// record.
		writer.Write(segmentBuffer.Count);
		writer.Write(wpBuffer.Count);
        writer.Write(ruleBuffer.Count);
		writer.Write(trafficlightBuffer.Count);


        // Rule types precede all records so the reader can build the right subclass for each rule
        // before anything links to it.
        for (int i = 0; i < ruleBuffer.Count; i++)
            writer.Write(((byte)ruleBuffer[i].ruleType));

		
		for (int i = 0; i < trafficlightBuffer.Count; i++)
			WriteTrafficlight(writer, trafficlightBuffer[i]);
		
		for (int i = 0; i < segmentBuffer.Count; i++)
             WriteSegment(writer, segmentBuffer[i]);

		for (int i = 0; i < wpBuffer.Count; i++)
			WriteWaypoint(writer, wpBuffer[i]);
		
        for (int i = 0; i < ruleBuffer.Count; i++)
            WriteRule(writer, ruleBuffer[i]);
   
		// Each parking lot is a bool, three position floats and a rotation float, which is 17
		// bytes.
		writer.Write(data.parkingLots.Length);
		for (int i = 0; i < data.parkingLots.Length; i++)
        {
			writer.Write((bool)(data.parkingLots[i].forLongVehicle));
            writer.Write(data.parkingLots[i].position.x);
            writer.Write(data.parkingLots[i].position.y);
            writer.Write(data.parkingLots[i].position.z);
			writer.Write(data.parkingLots[i].rotation);
        }
		
		// Spawning segments are segmentBuffer indices, with -1 for null.
		writer.Write(data.spawningSegments.Length);
		for (int i = 0; i < data.spawningSegments.Length; i++)
		{
			if (data.spawningSegments[i] == null)
				writer.Write((int)-1);
			else
				writer.Write( (int)segmentBuffer.IndexOf(data.spawningSegments[i]) );
		}
		
		// The four entry and exit lists are each a count followed by wpBuffer indices.
		writer.Write(data.carEntrys.Length);
        for (int i = 0; i < data.carEntrys.Length; i++)
        {
			writer.Write(wpBuffer.IndexOf(data.carEntrys[i]));
        }

		writer.Write(data.carExits.Length);
        for (int i = 0; i < data.carExits.Length; i++)
        {
            writer.Write(wpBuffer.IndexOf(data.carExits[i]));
        }

		writer.Write(data.passantEntrys.Length);
        for (int i = 0; i < data.passantEntrys.Length; i++)
        {
			writer.Write(wpBuffer.IndexOf(data.passantEntrys[i]));
        }

		writer.Write(data.passantExits.Length);
        for (int i = 0; i < data.passantExits.Length; i++)
        {
			writer.Write(wpBuffer.IndexOf(data.passantExits[i]));
        }

		
		
	    // Closing the stream writes out its remaining buffered bytes.
	    stream.Close();
	}

	/// <summary>
	/// Reads an area's traffic data as WriteDataForArea wrote it into the area's arrays: the rule
	/// objects are made from the header's rule types first, then every record is read in the
	/// writer's order. A traffic-light rule gets the light its waypoint names.
	/// </summary>
	public static void ReadDataForArea(LevelArea data, string path)
	{
		Stream stream = File.Open(path, FileMode.Open);
		BinaryReader reader = new BinaryReader(stream);

		// The counts are read in the order they were written: segments, waypoints, rules, lights.
		int segmentCount = reader.ReadInt32();
		int wpCount = reader.ReadInt32();
		int ruleCount = reader.ReadInt32();
		int trafficlightCount = reader.ReadInt32();

		// Placeholders are created for every record before any record is read, so an index to a
		// later record already points at the object that will be filled.
		segmentBuffer = new List<StreetSegmentRuntime>(segmentCount);
		for (int i = 0; i < segmentCount; i++)
			segmentBuffer.Add(new StreetSegmentRuntime());
		wpBuffer = new List<WaypointRuntime>(wpCount);
		for (int i = 0; i < wpCount; i++)
			wpBuffer.Add(new WaypointRuntime());
		ruleBuffer = new List<RuleRuntime>(ruleCount);
		for (int i = 0; i < ruleCount; i++)
			ruleBuffer.Add(CreateRule((ruleType)(sbyte)reader.ReadByte()));
		trafficlightBuffer = new List<TrafficLight>(trafficlightCount);
		for (int i = 0; i < trafficlightCount; i++)
			trafficlightBuffer.Add(new TrafficLight());

		// Records are read in the writer's order: lights, segments, waypoints, rules.
		for (int i = 0; i < trafficlightCount; i++)
			ReadTrafficlight(reader, trafficlightBuffer[i]);

		for (int i = 0; i < segmentCount; i++)
			ReadSegment(reader, segmentBuffer[i]);

		for (int i = 0; i < wpCount; i++)
			ReadWaypoint(reader, wpBuffer[i]);

		// Rules come after waypoints, so wayPoint.ruleTrafficLight is already known here. A
		// TrafficLight rule whose waypoint has ruleTrafficLight 2 gets trafficlightBuffer[2].
		for (int i = 0; i < ruleCount; i++)
		{
			ReadRule(reader, ruleBuffer[i]);
			if (ruleBuffer[i].ruleType == ruleType.TrafficLight && ruleBuffer[i].wayPoint != null && ruleBuffer[i].wayPoint.ruleTrafficLight > -1)
				((RuleRuntime_TrafficLight)ruleBuffer[i]).trafficLight = trafficlightBuffer[ruleBuffer[i].wayPoint.ruleTrafficLight];
		}

		// Parking slots are new objects, read in the writer's field order.
		data.parkingLots = new ParkingSlot[reader.ReadInt32()];
		for (int i = 0; i < data.parkingLots.Length; i++)
		{
			data.parkingLots[i] = new ParkingSlot();
			data.parkingLots[i].forLongVehicle = reader.ReadBoolean();
			data.parkingLots[i].position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
			data.parkingLots[i].rotation = reader.ReadSingle();
		}

		data.spawningSegments = ReadLinks(reader, segmentBuffer);
		data.carEntrys = ReadLinks(reader, wpBuffer);
		data.carExits = ReadLinks(reader, wpBuffer);
		data.passantEntrys = ReadLinks(reader, wpBuffer);
		data.passantExits = ReadLinks(reader, wpBuffer);

		stream.Close();

		// The area's arrays are replaced only after the whole file has been read. The buffers stay
		// set afterwards as static state.
		data.streetSegments = segmentBuffer.ToArray();
		data.waypointsRuntime = wpBuffer.ToArray();
		data.ruleObjects = ruleBuffer.ToArray();
		data.trafficLights = trafficlightBuffer.ToArray();
	}

    /// <summary>
    /// For every area and each of its adjacent areas, this matches the source's car and pedestrian
    /// exits against the lookup area's entries. A pair where both results are null is skipped. The
    /// output is the set count, then per set the source ID, lookup ID, car count and ints, and
    /// pedestrian count and ints.
    /// </summary>
    public static void WriteMatches()
    {
        List<TrafficAreaMatchSet> sets = new List<TrafficAreaMatchSet>();

        TrafficAreaMatchSet set;

        int adjArea;
        LevelArea sourceArea;
        LevelArea lookupArea;
        for (int areaID = 0; areaID < LevelManager.areaCount; areaID++)
        {
            // The "d3" format pads to three digits, so 7 becomes "007".
            Debug.Log("TrafficSerializer.WriteMatches() processig area" + areaID.ToString("d3"));
            sourceArea = LevelManager.LevelAreas[areaID];
			foreach (int adjArea2 in LevelManager.LevelAreas[areaID].adjacentAreas)
            {
                adjArea = adjArea2;

                Debug.Log("TrafficSerializer.WriteMatches() processig area" + areaID.ToString("d3") + " adjacent area" + adjArea.ToString("d3") );

                set = new TrafficAreaMatchSet();
                lookupArea = LevelManager.LevelAreas[adjArea];
                set.sourceAreaID = areaID;
                set.lookupAreaID = adjArea;
                set.carTargets = TrafficManager.FindMatchingWaypoints(areaID, adjArea, sourceArea.carExits, lookupArea.carEntrys);
                set.passantTargets = TrafficManager.FindMatchingWaypoints(areaID, adjArea, sourceArea.passantExits, lookupArea.passantEntrys);

                if (set.carTargets == null && set.passantTargets == null) continue;

                sets.Add(set);
            }
        }
        Debug.Log("TrafficSerializer.WriteMatches() found match sets: " + sets.Count);

        string path = BuildManager.LevelPath + "traffic/matches.trf";


        Stream stream = File.Open(path, FileMode.Create);
        BinaryWriter writer = new BinaryWriter(stream);

        writer.Write(sets.Count);

        for(int i = 0; i < sets.Count; i++)
        {
            set = sets[i];

            writer.Write(set.sourceAreaID);
            writer.Write(set.lookupAreaID);

            // A null target array is written as a count of 0, and ReadMatches turns that into an
            // empty array, not null.
            writer.Write(set.carTargets != null ? set.carTargets.Length : 0);
            if (set.carTargets != null)
            {
                for (int j = 0; j < set.carTargets.Length; j++)
                    writer.Write(set.carTargets[j]);
            }

            writer.Write(set.passantTargets != null ? set.passantTargets.Length : 0);
            if (set.passantTargets != null)
            {
                for (int j = 0; j < set.passantTargets.Length; j++)
                    writer.Write(set.passantTargets[j]);
            }
        }

        stream.Close();

        // The size is re-read from disk and divided with integer division, so 3000 bytes logs as
        // 2.
        Debug.LogWarning("TrafficSerializer.WriteMatches() written " + (File.ReadAllBytes(path).Length / 1024) + "kb");
    }


    /// <summary>
    /// Replaces TrafficManager.AreaMatches with a new dictionary and reads the sets in the order
    /// they were written.
    /// </summary>
    public static void ReadMatches()
    {
        Debug.LogWarning("TrafficSerializer.ReadMatches()");
        TrafficManager.AreaMatches = new Dictionary<int, List<TrafficAreaMatchSet>>(LevelManager.areaCount);
         
          
        string path = BuildManager.LevelPath + "traffic/matches.trf";

        Stream stream = File.Open(path, FileMode.Open);
        BinaryReader reader = new BinaryReader(stream);

        int setCount = reader.ReadInt32();

        Debug.LogWarning("TrafficSerializer.ReadMatches() match sets found: " + setCount);

        int count;
        for (int i = 0; i < setCount; i++)
        {
            TrafficAreaMatchSet set = new TrafficAreaMatchSet();

            set.sourceAreaID = reader.ReadInt32();
            set.lookupAreaID = reader.ReadInt32();

            count = reader.ReadInt32();
            // A count of 0 gives an empty array rather than null.
            set.carTargets = new int[count];
            for (int j = 0; j < count; j++)
            {
                set.carTargets[j] = reader.ReadInt32();
            }

            count = reader.ReadInt32();
            set.passantTargets = new int[count];
            for (int j = 0; j < count; j++)
            {
                set.passantTargets[j] = reader.ReadInt32();
            }

            // Sets are grouped by source area. The list is created on that area's first set, so an
            // area with two matched neighbours ends up with a list of two, in file order.
            if (!TrafficManager.AreaMatches.ContainsKey(set.sourceAreaID))
                TrafficManager.AreaMatches.Add(set.sourceAreaID, new List<TrafficAreaMatchSet>());
            TrafficManager.AreaMatches[set.sourceAreaID].Add(set);
        }

        stream.Close();
    }

}
