// Stand-in for Rain World's game code (Assembly-CSharp, with More Slugcats and Futile's sprite): the classes that
// trainfix.cs names, with the members it uses, doing the plain work that lets the plug-in run and shows its effect.
// A hooked method or constructor runs through its HookGen chain (On.*): the lambda handed to Run is its own body.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static On.HookChain;

public static class ModManager
{
    public static bool MSC;
}

public static class StaticWorld
{
    public static CreatureTemplate[] creatureTemplates;

    // a fresh template for every creature type; the lizards bred in turn, so pink, blue and green are there for the rest
    public static void InitStaticWorld() => Run<On.StaticWorld.orig_InitStaticWorld>(() =>
    {
        // Unlike the game's, only these six lizard types are bred, and every template's
        // relationships stay at their default, Ignores with intensity 0, with name and stats
        // unset.
        CreatureTemplate.Type[] lizards = { CreatureTemplate.Type.PinkLizard, CreatureTemplate.Type.BlueLizard, CreatureTemplate.Type.GreenLizard, CreatureTemplate.Type.RedLizard, MoreSlugcats.MoreSlugcatsEnums.CreatureTemplateType.TrainLizard, DLCSharedEnums.CreatureTemplateType.ZoopLizard };
        creatureTemplates = CreatureTemplate.Type.values.Select(type => new CreatureTemplate(type)).ToArray();
        foreach (CreatureTemplate.Type type in lizards)
        {
            creatureTemplates[type.Index] = LizardBreeds.BreedTemplate(type, creatureTemplates[CreatureTemplate.Type.LizardTemplate.Index], creatureTemplates[CreatureTemplate.Type.PinkLizard.Index], creatureTemplates[CreatureTemplate.Type.BlueLizard.Index], creatureTemplates[CreatureTemplate.Type.GreenLizard.Index]);
        }
    })();
}

public class CreatureTemplate
{
    public Type type;
    public string name;
    public object breedParameters;
    public Relationship[] relationships = new Relationship[Type.values.Count];
    public float[,] damageRestistances = new float[Enum.GetValues(typeof(Creature.DamageType)).Length, 2];
    public PathCost[] pathingPreferencesTiles = new PathCost[Enum.GetValues(typeof(AItile.Accessibility)).Length];
    public PathCost[] pathingPreferencesConnections = new PathCost[Enum.GetValues(typeof(MovementConnection.MovementType)).Length];
    public int maxAccessibleTerrain, meatPoints;
    public float baseDamageResistance, baseStunResistance, dangerousToPlayer, bodySize, visualRadius, waterVision, throughSurfaceVision, movementBasedVision, waterPathingResistance;
    public bool doPreBakedPathing, wormGrassImmune, BlizzardWanderer, BlizzardAdapted;
    public CreatureTemplate preBakedPathingAncestor;

    public CreatureTemplate(Type type)
    {
        this.type = type;
    }

    // a creature type: one instance a value, numbered in the order they are made (More Slugcats' and the DLC's too)
    public class Type
    {
        public static readonly List<Type> values = new List<Type>();
        public static readonly Type LizardTemplate = new Type("LizardTemplate"), PinkLizard = new Type("PinkLizard"), GreenLizard = new Type("GreenLizard"), BlueLizard = new Type("BlueLizard"), RedLizard = new Type("RedLizard"),
            BigSpider = new Type("BigSpider"), SpitterSpider = new Type("SpitterSpider"), DropBug = new Type("DropBug"), Vulture = new Type("Vulture"), KingVulture = new Type("KingVulture"),
            MirosBird = new Type("MirosBird"), DaddyLongLegs = new Type("DaddyLongLegs"), BrotherLongLegs = new Type("BrotherLongLegs");
        public readonly string value;
        public readonly int Index;

        public Type(string value)
        {
            this.value = value;
            Index = values.Count;
            values.Add(this);
        }

        public override string ToString() => value;
    }

    public struct Relationship
    {
        public enum Type { Ignores, Eats, Afraid, Attacks, AgressiveRival }

        public Type type;
        public float intensity;

        public Relationship(Type type, float intensity)
        {
            this.type = type;
            this.intensity = intensity;
        }
    }
}

/// <summary>
/// BreedTemplate ignores the ancestor and the pink, blue and green templates and returns breed
/// parameters of all zeros and default colour, where the game's builds each breed's template and
/// stats from those.
/// </summary>
public static class LizardBreeds
{
    // a lizard's template of that type, with its breed parameters
    public static CreatureTemplate BreedTemplate(CreatureTemplate.Type type, CreatureTemplate lizardAncestor, CreatureTemplate pinkTemplate, CreatureTemplate blueTemplate, CreatureTemplate greenTemplate) =>
        Run<On.LizardBreeds.orig_BreedTemplate_Type_CreatureTemplate_CreatureTemplate_CreatureTemplate_CreatureTemplate>((t, ancestor, pink, blue, green) => new CreatureTemplate(t) { breedParameters = new LizardBreedParams() })(type, lizardAncestor, pinkTemplate, blueTemplate, greenTemplate);
}

public class LizardBreedParams
{
    public SpeedMultiplier[] terrainSpeeds = new SpeedMultiplier[Enum.GetValues(typeof(AItile.Accessibility)).Length];
    public float bodyRadFac, pullDownFac, bodyLengthFac, limbThickness, tongueAttackRange, tongueChance, biteInFront, biteRadBonus, biteHomingSpeed, biteChance, getFreeBiteChance, attemptBiteRadius, biteDamage, biteDamageChance,
        toughness, stunToughness, baseSpeed, bodyMass, bodySizeFac, floorLeverage, maxMusclePower, wiggleSpeed, bodyStiffnes, swimSpeed, danger, aggressionCurveExponent, findLoungeDirection, loungeDistance,
        preLoungeCrouchMovement, loungeSpeed, loungeJumpyness, riskOfDoubleLoungeDelay, loungeTendensy, perfectVisionAngle, periferalVisionAngle, biteDominance, limbSize, stepLength, liftFeet, feetDown, noGripSpeed,
        limbSpeed, limbQuickness, legPairDisplacement, walkBob, tailStiffness, tailStiffnessDecline, tailLengthFactor, tailColorationStart, tailColorationExponent, headSize, neckStiffness, jawOpenAngle, jawOpenLowerJawFac, tamingDifficulty;
    public int tongueWarmUp, tongueSegments, biteDelay, regainFootingCounter, wiggleDelay, idleCounterSubtractWhenCloseToIdlePos, preLoungeCrouch, loungeMaximumFrames, loungePropulsionFrames, loungeDelay, postLoungeStun,
        limbGripDelay, tailSegments, jawOpenMoveJawsApart, framesBetweenLookFocusChange;
    public bool tongue, canExitLounge, canExitLoungeWarmUp, smoothenLegMovement;
    public Color standardColor;
    public int[] headGraphics;

    public class SpeedMultiplier
    {
        public SpeedMultiplier(float speed, float horizontal, float up, float down) { }
    }
}

public struct PathCost
{
    public enum Legality { Unallowed, Allowed }

    public float resistance;
    public Legality legality;

    public PathCost(float resistance, Legality legality)
    {
        this.resistance = resistance;
        this.legality = legality;
    }
}

public class TileTypeResistance
{
    public AItile.Accessibility accessibility;
    public PathCost cost;

    public TileTypeResistance(AItile.Accessibility accessibility, float resistance, PathCost.Legality legality)
    {
        this.accessibility = accessibility;
        cost = new PathCost(resistance, legality);
    }
}

public class TileConnectionResistance
{
    public MovementConnection.MovementType movementType;
    public PathCost cost;

    public TileConnectionResistance(MovementConnection.MovementType movementType, float resistance, PathCost.Legality legality)
    {
        this.movementType = movementType;
        cost = new PathCost(resistance, legality);
    }
}

public class AItile
{
    public enum Accessibility { Solid, Floor, Climb, Wall }
}

public class MovementConnection
{
    public enum MovementType { Standard, DropToClimb }
}

public class World { }

public struct WorldCoordinate
{
    public int room, x, y;

    public WorldCoordinate(int room, int x, int y)
    {
        this.room = room; this.x = x; this.y = y;
    }

    public override string ToString() => $"{room}.{x}.{y}";
}

public struct EntityID
{
    public int number;

    public EntityID(int number)
    {
        this.number = number;
    }

    public override string ToString() => "ID." + number;
}

public class AbstractPhysicalObject { }

public class AbstractCreature : AbstractPhysicalObject
{
    public World world;
    public CreatureTemplate creatureTemplate;
    public Creature realizedCreature;
    public WorldCoordinate pos;
    public EntityID ID;
    public bool Winterized, HypothermiaImmune;

    public AbstractCreature(World world, CreatureTemplate creatureTemplate, Creature realizedCreature, WorldCoordinate pos, EntityID ID) => Run<On.AbstractCreature.orig_ctor>((self, w, template, realized, p, id) =>
    {
        self.world = w;
        self.creatureTemplate = template;
        self.realizedCreature = realized;
        self.pos = p;
        self.ID = id;
    })(this, world, creatureTemplate, realizedCreature, pos, ID);
}

public static class SaveState
{
    public static string AbstractCreatureToStringStoryWorld(AbstractCreature critter, WorldCoordinate pos) => Run<On.SaveState.orig_AbstractCreatureToStringStoryWorld_AbstractCreature_WorldCoordinate>(Line)(critter, pos);

    public static string AbstractCreatureToStringSingleRoomWorld(AbstractCreature critter, WorldCoordinate pos) => Run<On.SaveState.orig_AbstractCreatureToStringSingleRoomWorld_AbstractCreature_WorldCoordinate>(Line)(critter, pos);

    // a creature's save line: its ID, its template's type by name and its position
    static string Line(AbstractCreature critter, WorldCoordinate pos) => $"{critter.ID} {critter.creatureTemplate.type} {pos}";
}

/// <summary>
/// A plain enum here; in the game SoundID is an extensible enum class.
/// </summary>
public enum SoundID { None, Centipede_Shock, Spear_Fragment_Bounce, Lizard_Voice, Lizard_Love }

// what a room holds: it knows its room, and Destroy marks it destroyed
public class RoomObject
{
    public Room room;
    public bool destroyed;

    public void Destroy() => destroyed = true;
}

public interface IDrawable { }

// a spark, a spear fragment or a puffball skin, where it was made
public class CosmeticSprite : RoomObject, IDrawable
{
    public Vector2 pos;
}

public class Room
{
    public List<RoomObject> updateList = new List<RoomObject>();
    public List<IDrawable> drawableObjects = new List<IDrawable>();
    public List<SoundID> sounds = new List<SoundID>();

    public void AddObject(RoomObject obj)
    {
        obj.room = this;
        updateList.Add(obj);
        if (obj is IDrawable drawable)
        {
            drawableObjects.Add(drawable);
        }
    }

    /// <summary>
    /// Only records the sound's ID; the game plays it.
    /// </summary>
    public void PlaySound(SoundID soundId, Vector2 pos) => sounds.Add(soundId);
}

public class Spark : CosmeticSprite
{
    public Spark(Vector2 pos, Vector2 vel, Color color, LizardGraphics lizard, int minLife, int maxLife)
    {
        this.pos = pos;
    }
}

public class PuffBallSkin : CosmeticSprite
{
    public PuffBallSkin(Vector2 pos, Vector2 vel, Color color, Color eyeColor)
    {
        this.pos = pos;
    }
}

public class BodyChunk
{
    public PhysicalObject owner;
    public Vector2 pos;

    public BodyChunk(PhysicalObject owner)
    {
        this.owner = owner;
    }
}

public class PhysicalObject : RoomObject
{
    public AbstractPhysicalObject abstractPhysicalObject;
    public BodyChunk[] bodyChunks;

    public PhysicalObject(int chunks)
    {
        bodyChunks = Enumerable.Range(0, chunks).Select(i => new BodyChunk(this)).ToArray();
    }

    public BodyChunk firstChunk => bodyChunks[0];

    public class Appendage
    {
        public class Pos { }
    }
}

public class Creature : PhysicalObject
{
    public enum DamageType { Blunt, Bite, Explosion, Electric }

    public Grasp[] grasps = new Grasp[1];
    public bool dead;
    public float health = 1f, stun;

    public Creature(int chunks = 1) : base(chunks) { }

    public AbstractCreature abstractCreature => abstractPhysicalObject as AbstractCreature;

    public CreatureTemplate Template => abstractCreature.creatureTemplate;

    public bool Consious => !dead && stun <= 0f;

    public void LoseAllGrasps() => Array.Clear(grasps, 0, grasps.Length);

    /// <summary>
    /// Takes the damage off health as given; the game's Creature.Violence first divides it by the
    /// template's base and per-type damage resistances.
    /// </summary>
    public virtual void Violence(BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, Appendage.Pos onAppendagePos, DamageType type, float damage, float stunBonus)
    {
        health -= damage;
        stun += stunBonus;
    }

    public class Grasp
    {
        public PhysicalObject grabbed;

        public Grasp(PhysicalObject grabbed)
        {
            this.grabbed = grabbed;
        }
    }
}

public class Centipede : Creature
{
    public bool Red;
}

public class LizardTongue
{
    public bool Out;

    public void Retract() => Out = false;
}

public class Lizard : Creature
{
    public LizardBreedParams lizardParams;
    public Color effectColor;
    public LizardGraphics graphicsModule;
    public LizardTongue tongue = new LizardTongue();
    public int biteDelay;

    public Lizard(AbstractCreature abstractCreature, World world) : base(3) => Run<On.Lizard.orig_ctor>((self, creature, w) =>
    {
        self.abstractPhysicalObject = creature;
        self.lizardParams = creature.creatureTemplate.breedParameters as LizardBreedParams;
        self.effectColor = self.lizardParams.standardColor;
    })(this, abstractCreature, world);

    public BodyChunk mainBodyChunk => bodyChunks[0];

    // the game's code acts by the type it reads: the stand-in gives that type back
    public CreatureTemplate.Type ActAnimation() => Run<On.Lizard.orig_ActAnimation>(self => self.Template.type)(this);

    public void Bite(BodyChunk chunk) => Run<On.Lizard.orig_Bite>((self, c) => self.Grab(c))(this, chunk);

    public void GrabInanimate(BodyChunk chunk) => Run<On.Lizard.orig_GrabInanimate>((self, c) => self.Grab(c))(this, chunk);

    void Grab(BodyChunk chunk) => grasps[0] = new Grasp(chunk.owner);

    public void Collide(PhysicalObject otherObject, int myChunk, int otherChunk) => Run<On.Lizard.orig_Collide>((self, other, mine, theirs) => { })(this, otherObject, myChunk, otherChunk);

    public void DamageAttack(BodyChunk chunk, float dmgFac) => Run<On.Lizard.orig_DamageAttack>((self, c, fac) => (c.owner as Creature)?.Violence(self.mainBodyChunk, null, c, null, DamageType.Bite, self.lizardParams.biteDamage * fac, 0f))(this, chunk, dmgFac);

    /// <summary>
    /// Update and Collide do nothing unless hooked; the game's Update runs the lizard's movement
    /// and behaviour each frame.
    /// </summary>
    public void Update(bool eu) => Run<On.Lizard.orig_Update>((self, e) => { })(this, eu);

    public override void Violence(BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, Appendage.Pos onAppendagePos, DamageType type, float damage, float stunBonus) =>
        Run<On.Lizard.orig_Violence>((self, s, d, h, a, t, dmg, stunB) => base.Violence(s, d, h, a, t, dmg, stunB))(this, source, directionAndMomentum, hitChunk, onAppendagePos, type, damage, stunBonus);
}

public class Weapon : PhysicalObject, IDrawable
{
    public enum Mode { Free, Carried, StuckInCreature }

    public Mode mode;
    public Vector2 rotation;

    public Weapon() : base(1)
    {
        abstractPhysicalObject = new AbstractPhysicalObject();
    }

    public void ChangeMode(Mode newMode) => mode = newMode;
}

public class Spear : Weapon
{
    public PhysicalObject stuckInObject;
    public BodyChunk stuckInChunk;
}

public class ExplosiveSpear : Spear
{
    public bool exploded;

    public void Explode() => exploded = true;

    public class SpearFragment : CosmeticSprite
    {
        public SpearFragment(Vector2 pos, Vector2 vel)
        {
            this.pos = pos;
        }
    }
}

public class Tracker
{
    public class CreatureRepresentation { }
}

public class RelationshipTracker
{
    public class DynamicRelationship { }
}

public interface IUseARelationshipTracker
{
    CreatureTemplate.Type UpdateDynamicRelationship(RelationshipTracker.DynamicRelationship dRelation);
}

public class PreyTracker
{
    public int giveUpOnUnreachablePrey;
}

public class PathFinder
{
    public int stepsPerFrame;
}

public class LizardAI : IUseARelationshipTracker
{
    public AbstractCreature creature;
    public Lizard lizard;
    public PreyTracker preyTracker = new PreyTracker();
    public PathFinder pathFinder = new PathFinder();
    public LizardSpitTracker redSpitAI;
    public List<object> modules = new List<object>();

    /// <summary>
    /// No modules are added, and preyTracker.giveUpOnUnreachablePrey, pathFinder.stepsPerFrame and
    /// redSpitAI keep their defaults (0, 0, null); the game's constructor sets up the AI's modules
    /// and these values by breed.
    /// </summary>
    public LizardAI(AbstractCreature creature, World world) => Run<On.LizardAI.orig_ctor>((self, c, w) =>
    {
        self.creature = c;
        self.lizard = c.realizedCreature as Lizard;
    })(this, creature, world);

    public void AddModule(object module) => modules.Add(module);

    public void Update() => Run<On.LizardAI.orig_Update>(self => { })(this);

    public void AggressiveBehavior(Tracker.CreatureRepresentation target, float tongueChance) => Run<On.LizardAI.orig_AggressiveBehavior>((self, t, chance) => { })(this, target, tongueChance);

    // as Lizard.ActAnimation: the type that the game's code reads
    public CreatureTemplate.Type DetermineBehavior() => Run<On.LizardAI.orig_DetermineBehavior>(self => self.lizard.Template.type)(this);

    CreatureTemplate.Type IUseARelationshipTracker.UpdateDynamicRelationship(RelationshipTracker.DynamicRelationship dRelation) => Run<On.LizardAI.orig_IUseARelationshipTracker_UpdateDynamicRelationship>((self, d) => self.lizard.Template.type)(this, dRelation);

    public class LizardSpitTracker
    {
        public LizardSpitTracker(LizardAI AI) { }
    }
}

public class FSprite
{
    public Color color;
}

public class RoomCamera
{
    public class SpriteLeaser
    {
        public FSprite[] sprites;

        public SpriteLeaser(int count)
        {
            sprites = Enumerable.Range(0, count).Select(i => new FSprite()).ToArray();
        }
    }
}

public struct RoomPalette { }

public class LizardGraphics
{
    public Lizard lizard;
    public int overrideHeadGraphic;

    public LizardGraphics(PhysicalObject ow) => Run<On.LizardGraphics.orig_ctor>((self, o) =>
    {
        self.lizard = o as Lizard;
        self.lizard.graphicsModule = self;
    })(this, ow);

    public void Update() => Run<On.LizardGraphics.orig_Update>(self => { })(this);

    // as Lizard.ActAnimation: the type that the game's code reads
    public CreatureTemplate.Type GenerateIvars() => Run<On.LizardGraphics.orig_GenerateIvars>(self => self.lizard.Template.type)(this);

    /// <summary>
    /// Gives every sprite the lizard's effectColor and ignores the palette, where the game colours
    /// the body from the palette as well.
    /// </summary>
    public void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette) => Run<On.LizardGraphics.orig_ApplyPalette>((self, s, cam, p) => Array.ForEach(s.sprites, sprite => sprite.color = self.lizard.effectColor))(this, sLeaser, rCam, palette);
}

public class LizardSpit
{
    public Lizard lizard;

    public LizardSpit(Lizard lizard)
    {
        this.lizard = lizard;
    }

    // sprite 0 the spit, 1 its dot
    public int DotSprite => 1;

    public void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette) => Run<On.LizardSpit.orig_ApplyPalette>((self, s, cam, p) => Array.ForEach(s.sprites, sprite => sprite.color = self.lizard.effectColor))(this, sLeaser, rCam, palette);
}

public class LizardVoice
{
    public Lizard lizard;

    public LizardVoice(Lizard lizard)
    {
        this.lizard = lizard;
    }

    /// <summary>
    /// Both triggers are fixed whatever the lizard's type; the game's pick a sound by breed.
    /// </summary>
    public SoundID GetMyLoveTrigger() => Run<On.LizardVoice.orig_GetMyLoveTrigger>(self => SoundID.Lizard_Love)(this);

    public SoundID GetMyVoiceTrigger() => Run<On.LizardVoice.orig_GetMyVoiceTrigger>(self => SoundID.Lizard_Voice)(this);
}

namespace LizardCosmetics
{
    public class SpineSpikes
    {
        public LizardGraphics lGraphics;
        public int startSprite, bumps, colored, numberOfSprites;
        public float sizeRangeMin, sizeRangeMax;

        /// <summary>
        /// Ten bumps fixed and no sizes or colouring set; the game's constructor picks these at
        /// random for each lizard.
        /// </summary>
        public SpineSpikes(LizardGraphics lGraphics, int startSprite) => Run<On.LizardCosmetics.SpineSpikes.orig_ctor>((self, g, start) =>
        {
            self.lGraphics = g;
            self.startSprite = start;
            self.bumps = 10;
            self.numberOfSprites = self.bumps;
        })(this, lGraphics, startSprite);
    }
}

namespace RWCustom
{
    public static class Custom
    {
        // a random normal vector: length 1, any direction
        public static Vector2 RNV()
        {
            float angle = UnityEngine.Random.value * 2f * (float)Math.PI;
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }
    }
}

namespace MoreSlugcats
{
    public static class MoreSlugcatsEnums
    {
        public static class CreatureTemplateType
        {
            public static readonly CreatureTemplate.Type TrainLizard = new CreatureTemplate.Type("TrainLizard"), HunterDaddy = new CreatureTemplate.Type("HunterDaddy");
        }
    }

    public class ElectricSpear : Spear
    {
        public int zaps;
        public PhysicalObject electrocuted;

        public void Zap() => zaps++;

        public void Electrocute(PhysicalObject otherObject) => electrocuted = otherObject;
    }
}

namespace DLCSharedEnums
{
    public static class CreatureTemplateType
    {
        public static readonly CreatureTemplate.Type MotherSpider = new CreatureTemplate.Type("MotherSpider"), TerrorLongLegs = new CreatureTemplate.Type("TerrorLongLegs"), ZoopLizard = new CreatureTemplate.Type("ZoopLizard");
    }
}
