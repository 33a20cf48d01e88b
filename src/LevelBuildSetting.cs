/*
 * Declares enums for pedestrian states, sky, vehicle detail and glass, shadows, traffic lights and
 * vehicle mechanics; several start their numbering at 1, so their default value of 0 matches no
 * member.
 */
using UnityEngine;

public enum PassantBehaviorState { InNirvana,InStop,InBus,InWalksys}
public enum PassantAnimationState { Nothing,Stand,Walk,Sit,Hold}
public enum SkyType { Day = 1,Dawn = 2,Night =3}
public enum SkyView { Clear=1,Cloudy=2}
public enum VehicleDetails{AllDetails_Player=1,MediumDetails_Parked=2,LowDetails_ParkedAndNotAccessible=3}
public enum VehicleGlassMode{ None = 0, OutsideReflective, OutsideOpaque, InsideSimple, OutsideBroken, InsideBroken}
public enum Shadows{ None=1, OnlyPlayer=2, PlayerAndCars=3, PlayerAndCarsAndPeople=4}
/// <summary>
/// Both traffic light enums use byte as the underlying type, so their values must lie between 0 and
/// 255.
/// </summary>
public enum TrafficLightState : byte { Off, Green, YellowToRed, Red, YellowToGreen }
public enum TrafficLightLightType:byte{MainRed=1,MainYellow=2,MainGreen=3,FootRed=4,FootGreen=5}
public enum MechanicType { Generic, Door, Hatch, Pump, Hose, Silo, GarbageHook, GarbageHookFront, GarbageHatch, GarbageCompressor, StepPlatform }
