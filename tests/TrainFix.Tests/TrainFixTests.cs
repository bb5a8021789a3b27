using System;
using System.Linq;
using BepInEx;
using LizardCosmetics;
using MoreSlugcats;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The plug-in loaded once, as the example loads it; the world built anew for each test, with More Slugcats on.
public class TrainFixTests
{
    static readonly BepInPlugin plugin;
    readonly World world = new World();
    readonly Room room = new Room();

    static TrainFixTests() => plugin = Host.LoadPlugin();

    public TrainFixTests()
    {
        ModManager.MSC = true;
        StaticWorld.InitStaticWorld();
    }

    static CreatureTemplate Template(CreatureTemplate.Type type) => StaticWorld.creatureTemplates[type.Index];

    static CreatureTemplate Train => Template(MoreSlugcatsEnums.CreatureTemplateType.TrainLizard);

    static CreatureTemplate.Relationship Relationship(CreatureTemplate.Type from, CreatureTemplate.Type to) => Template(from).relationships[to.Index];

    Lizard Spawn(CreatureTemplate template) => Host.Spawn(world, room, template, 1);

    [Fact]
    public void Load_FindsThePluginAndItsHooksRun()
    {
        Assert.Equal(("trainfix", "Train Fix", "1.0.0"), (plugin.GUID, plugin.Name, plugin.Version));
        Assert.Equal("Train Lizard", Train.name);
    }

    [Fact]
    public void BreedTemplate_BuildsTheTrainLizardOnTheRedLizard()
    {
        LizardBreedParams breed = (LizardBreedParams)Train.breedParameters;
        Assert.Equal(MoreSlugcatsEnums.CreatureTemplateType.TrainLizard, Train.type);
        Assert.Equal(new Color(0.25490196078431371f, 0f, 0.21568627450980393f), breed.standardColor);
        Assert.Equal((4f, 15, false), (breed.toughness, breed.tailSegments, breed.tongue));
        Assert.Equal((8f, 4f), (Train.baseDamageResistance, Train.baseStunResistance));
        Assert.Equal(new[] { 1.9f, 0f, 2.5f, 3f, 102f, 102f }, new[] { Creature.DamageType.Explosion, Creature.DamageType.Bite, Creature.DamageType.Electric }.SelectMany(type => new[] { Train.damageRestistances[(int)type, 0], Train.damageRestistances[(int)type, 1] }));
        Assert.Equal(PathCost.Legality.Allowed, Train.pathingPreferencesTiles[(int)AItile.Accessibility.Climb].legality);
        Assert.Equal((int)AItile.Accessibility.Wall, Train.maxAccessibleTerrain);
        Assert.Equal(4f, Train.pathingPreferencesConnections[(int)MovementConnection.MovementType.DropToClimb].resistance);
        Assert.Same(Template(CreatureTemplate.Type.PinkLizard), Train.preBakedPathingAncestor);
        Assert.Equal((3f, 9), (Train.bodySize, Train.meatPoints));

        CreatureTemplate red = Template(CreatureTemplate.Type.RedLizard);
        Assert.Equal((CreatureTemplate.Type.RedLizard, null, null, 0f), (red.type, red.name, red.preBakedPathingAncestor, ((LizardBreedParams)red.breedParameters).toughness));
    }

    [Fact]
    public void InitStaticWorld_SetsRelationshipsBothWays()
    {
        CreatureTemplate.Type train = MoreSlugcatsEnums.CreatureTemplateType.TrainLizard;
        Assert.Equal(new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 0.4f), Relationship(CreatureTemplate.Type.BigSpider, train));
        Assert.Equal(new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 0.4f), Relationship(DLCSharedEnums.CreatureTemplateType.MotherSpider, train));
        Assert.Equal(new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 1f), Relationship(DLCSharedEnums.CreatureTemplateType.ZoopLizard, train));
        Assert.Equal(new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.AgressiveRival, 0.1f), Relationship(CreatureTemplate.Type.RedLizard, train));
        Assert.Equal(new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 0.2f), Relationship(train, DLCSharedEnums.CreatureTemplateType.TerrorLongLegs));
        Assert.Equal(new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Attacks, 0.4f), Relationship(train, CreatureTemplate.Type.MirosBird));
        Assert.Equal(new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.AgressiveRival, 0.1f), Relationship(train, train));
        Assert.Equal(new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Eats, 0.3f), Relationship(train, DLCSharedEnums.CreatureTemplateType.ZoopLizard));
    }

    [Fact]
    public void Spawn_TrainLizardIsHypothermiaImmuneAndNotWinterized()
    {
        AbstractCreature train = new AbstractCreature(world, Train, null, new WorldCoordinate(0, 1, 1), new EntityID(1));
        Assert.Equal((false, true), (train.Winterized, train.HypothermiaImmune));
        Assert.False(new AbstractCreature(world, Template(CreatureTemplate.Type.RedLizard), null, new WorldCoordinate(0, 1, 1), new EntityID(2)).HypothermiaImmune);
    }

    [Fact]
    public void RedLizardCode_SeesRedLizardAndTheTrainTemplateStays()
    {
        Lizard lizard = Spawn(Train);
        Lizard pink = Spawn(Template(CreatureTemplate.Type.PinkLizard));
        LizardAI ai = new LizardAI(lizard.abstractCreature, world);
        LizardGraphics graphics = new LizardGraphics(lizard);
        Action[] redLizardCode =
        {
            () => new Lizard(lizard.abstractCreature, world), () => lizard.ActAnimation(), () => lizard.Bite(pink.firstChunk), () => lizard.GrabInanimate(pink.firstChunk),
            () => lizard.Violence(null, null, lizard.firstChunk, null, Creature.DamageType.Blunt, 0f, 0f), () => lizard.Update(false),
            () => new LizardAI(lizard.abstractCreature, world), () => ai.Update(), () => ai.AggressiveBehavior(null, 0f), () => ai.DetermineBehavior(),
            () => ((IUseARelationshipTracker)ai).UpdateDynamicRelationship(null), () => new LizardGraphics(lizard), () => graphics.GenerateIvars(),
        };
        foreach (Action call in redLizardCode)
        {
            Train.type = MoreSlugcatsEnums.CreatureTemplateType.TrainLizard;
            call();
            Assert.Equal(CreatureTemplate.Type.RedLizard, lizard.Template.type);
            Assert.Same(Train, lizard.Template);
        }
        Assert.Equal(CreatureTemplate.Type.RedLizard, ai.DetermineBehavior());
        Assert.Equal(CreatureTemplate.Type.PinkLizard, new LizardAI(pink.abstractCreature, world).DetermineBehavior());
    }

    [Fact]
    public void Save_WritesTheTrainLizardAsTrainLizard()
    {
        AbstractCreature train = Spawn(Train).abstractCreature;
        Assert.Equal(CreatureTemplate.Type.RedLizard, train.creatureTemplate.type);
        Assert.Equal("ID.1 TrainLizard 0.10.1", SaveState.AbstractCreatureToStringStoryWorld(train, train.pos));
        train.creatureTemplate.type = CreatureTemplate.Type.RedLizard;
        Assert.Equal("ID.1 TrainLizard 0.10.1", SaveState.AbstractCreatureToStringSingleRoomWorld(train, train.pos));

        AbstractCreature red = Spawn(Template(CreatureTemplate.Type.RedLizard)).abstractCreature;
        Assert.Equal("ID.1 RedLizard 0.10.1", SaveState.AbstractCreatureToStringStoryWorld(red, red.pos));
        Assert.Equal("ID.1 RedLizard 0.10.1", SaveState.AbstractCreatureToStringSingleRoomWorld(red, red.pos));
    }

    [Fact]
    public void AI_TrainLizardGetsItsSettingsAndSpitTracker()
    {
        LizardAI ai = new LizardAI(Spawn(Train).abstractCreature, world);
        Assert.Equal((1800, 30), (ai.preyTracker.giveUpOnUnreachablePrey, ai.pathFinder.stepsPerFrame));
        Assert.Equal(new object[] { ai.redSpitAI }, ai.modules);
        Assert.NotNull(ai.redSpitAI);

        AbstractCreature stray = new AbstractCreature(world, new CreatureTemplate(MoreSlugcatsEnums.CreatureTemplateType.TrainLizard), null, new WorldCoordinate(0, 1, 1), new EntityID(2));
        Assert.Equal(1800, new LizardAI(stray, world).preyTracker.giveUpOnUnreachablePrey);
        Assert.Same(Train, stray.creatureTemplate);

        LizardAI pinkAI = new LizardAI(Spawn(Template(CreatureTemplate.Type.PinkLizard)).abstractCreature, world);
        Assert.Equal((0, 0, null), (pinkAI.preyTracker.giveUpOnUnreachablePrey, pinkAI.pathFinder.stepsPerFrame, pinkAI.redSpitAI));
    }

    [Fact]
    public void Voice_TrainLizardIsSilent()
    {
        LizardVoice train = new LizardVoice(Spawn(Train));
        LizardVoice pink = new LizardVoice(Spawn(Template(CreatureTemplate.Type.PinkLizard)));
        Assert.Equal((SoundID.None, SoundID.None), (train.GetMyLoveTrigger(), train.GetMyVoiceTrigger()));
        Assert.Equal((SoundID.Lizard_Love, SoundID.Lizard_Voice), (pink.GetMyLoveTrigger(), pink.GetMyVoiceTrigger()));
    }

    [Fact]
    public void MoreSlugcatsOff_HooksChangeNothing()
    {
        ModManager.MSC = false;
        StaticWorld.InitStaticWorld();
        Assert.Equal((null, 0f), (Train.name, ((LizardBreedParams)Train.breedParameters).toughness));
        Assert.Equal(default, Relationship(CreatureTemplate.Type.BigSpider, MoreSlugcatsEnums.CreatureTemplateType.TrainLizard));
        Lizard lizard = Spawn(Train);
        new LizardGraphics(lizard);
        lizard.Collide(null, 0, 0);
        Assert.Equal((false, MoreSlugcatsEnums.CreatureTemplateType.TrainLizard), (lizard.abstractCreature.HypothermiaImmune, lizard.ActAnimation()));
        Assert.Equal(SoundID.Lizard_Voice, new LizardVoice(lizard).GetMyVoiceTrigger());
        Assert.Empty(room.sounds);
    }
}
