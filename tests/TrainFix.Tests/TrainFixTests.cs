/*
 * Tests a plug-in that adds the Train Lizard on top of the Red Lizard, by asserting on templates,
 * relationships, save strings, colours, collisions, damage, held spears, AI settings and voice.
 * The static constructor loads the plug-in once, and each test's constructor rebuilds the static
 * world before the test spawns lizards through Host.Spawn into that test's own World and Room.
 * Because the plug-in, ModManager.MSC and the static templates are shared by every test, the
 * assembly attribute below turns off parallel runs so that no test sees another test's half-built
 * state.
 */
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
    /// <summary>
    /// Set once by the static constructor and read by every test, so all tests see the same loaded
    /// instance.
    /// </summary>
    static readonly BepInPlugin plugin;
    /// <summary>
    /// xUnit builds a new instance for each test, so this world and this room start fresh each
    /// time, and their update list and sound list start empty.
    /// </summary>
    readonly World world = new World();
    readonly Room room = new Room();

    static TrainFixTests() => plugin = Host.LoadPlugin();

    public TrainFixTests()
    {
        // MSC is set before the rebuild. MoreSlugcatsOff_HooksChangeNothing turns it off and does
        // not restore it, so resetting it here keeps that test from changing the tests that run
        // after it.
        ModManager.MSC = true;
        StaticWorld.InitStaticWorld();
    }

    /// <summary>
    /// Templates are read from the static array at the type's Index, so these calls return the
    /// shared objects that InitStaticWorld rebuilt.
    /// </summary>
    static CreatureTemplate Template(CreatureTemplate.Type type) => StaticWorld.creatureTemplates[type.Index];

    static CreatureTemplate Train => Template(MoreSlugcatsEnums.CreatureTemplateType.TrainLizard);

    /// <summary>
    /// Reads the relationship stored on the from template at the to type's Index, so each direction
    /// is a separate entry and must be checked on its own.
    /// </summary>
    static CreatureTemplate.Relationship Relationship(CreatureTemplate.Type from, CreatureTemplate.Type to) => Template(from).relationships[to.Index];

    /// <summary>
    /// Spawns into this test's world and room, so any sparks, fragments and sounds the lizard makes
    /// land in the room that the asserts read.
    /// </summary>
    Lizard Spawn(CreatureTemplate template) => Host.Spawn(world, room, template, 1);

    /// <summary>
    /// The spear is added to the room and set to Carried before the lizard grabs its first chunk.
    /// The same spear is returned so that callers can cast it back to ExplosiveSpear or
    /// ElectricSpear.
    /// </summary>
    Spear HeldSpear(Lizard lizard, Spear spear)
    {
        room.AddObject(spear);
        spear.ChangeMode(Weapon.Mode.Carried);
        lizard.GrabInanimate(spear.firstChunk);
        return spear;
    }

    [Fact]
    public void Load_FindsThePluginAndItsHooksRun()
    {
        // The GUID, name and version are read from the plug-in attribute. The template name is
        // only set when the hooks ran during InitStaticWorld in the constructor.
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
        // Reads the two resistance columns for each damage type in turn: Explosion gives 1.9 and
        // 0, Bite gives 2.5 and 3, and Electric gives 102 and 102.
        Assert.Equal(new[] { 1.9f, 0f, 2.5f, 3f, 102f, 102f }, new[] { Creature.DamageType.Explosion, Creature.DamageType.Bite, Creature.DamageType.Electric }.SelectMany(type => new[] { Train.damageRestistances[(int)type, 0], Train.damageRestistances[(int)type, 1] }));
        Assert.Equal(PathCost.Legality.Allowed, Train.pathingPreferencesTiles[(int)AItile.Accessibility.Climb].legality);
        Assert.Equal((int)AItile.Accessibility.Wall, Train.maxAccessibleTerrain);
        Assert.Equal(4f, Train.pathingPreferencesConnections[(int)MovementConnection.MovementType.DropToClimb].resistance);
        // Checks that it is the very Pink Lizard template object, not a copy of it.
        Assert.Same(Template(CreatureTemplate.Type.PinkLizard), Train.preBakedPathingAncestor);
        Assert.Equal((3f, 9), (Train.bodySize, Train.meatPoints));

        CreatureTemplate red = Template(CreatureTemplate.Type.RedLizard);
        // The Red Lizard template keeps its bare values (no name, no ancestor, toughness 0), which
        // shows the Train Lizard's settings went onto a separate template.
        Assert.Equal((CreatureTemplate.Type.RedLizard, null, null, 0f), (red.type, red.name, red.preBakedPathingAncestor, ((LizardBreedParams)red.breedParameters).toughness));
    }

    [Fact]
    public void InitStaticWorld_SetsRelationshipsBothWays()
    {
        CreatureTemplate.Type train = MoreSlugcatsEnums.CreatureTemplateType.TrainLizard;
        // The first four checks read other creatures' relationships toward the Train Lizard. The
        // last four read the Train Lizard's relationships toward others, including toward itself.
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
        // Built directly instead of through Host.Spawn. The Red Lizard below is not immune, so the
        // flag comes from the Train template and not from anything shared by every lizard.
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
        // Train.type is reset before each call because the asserts show that each call leaves the
        // shared template's type as RedLizard. Without the reset, every call after the first would
        // pass without doing anything.
        foreach (Action call in redLizardCode)
        {
            Train.type = MoreSlugcatsEnums.CreatureTemplateType.TrainLizard;
            call();
            Assert.Equal(CreatureTemplate.Type.RedLizard, lizard.Template.type);
            // Checks that the template object itself is still the Train template, so only its type
            // field is changed, not the reference.
            Assert.Same(Train, lizard.Template);
        }
        // DetermineBehavior returns the type it saw: RedLizard for the Train Lizard and PinkLizard
        // for the Pink Lizard, so other lizards pass through unchanged.
        Assert.Equal(CreatureTemplate.Type.RedLizard, ai.DetermineBehavior());
        Assert.Equal(CreatureTemplate.Type.PinkLizard, new LizardAI(pink.abstractCreature, world).DetermineBehavior());
    }

    [Fact]
    public void Save_WritesTheTrainLizardAsTrainLizard()
    {
        AbstractCreature train = Spawn(Train).abstractCreature;
        // After spawning, the template already reports RedLizard, but the save string below still
        // names TrainLizard.
        Assert.Equal(CreatureTemplate.Type.RedLizard, train.creatureTemplate.type);
        Assert.Equal("ID.1 TrainLizard 0.10.1", SaveState.AbstractCreatureToStringStoryWorld(train, train.pos));
        // The type is set to RedLizard again so that the single-room save also starts from
        // RedLizard, whatever the story-world call left behind.
        train.creatureTemplate.type = CreatureTemplate.Type.RedLizard;
        Assert.Equal("ID.1 TrainLizard 0.10.1", SaveState.AbstractCreatureToStringSingleRoomWorld(train, train.pos));

        // A real Red Lizard still saves as RedLizard, so the TrainLizard name depends on the
        // template and not on the type field.
        AbstractCreature red = Spawn(Template(CreatureTemplate.Type.RedLizard)).abstractCreature;
        Assert.Equal("ID.1 RedLizard 0.10.1", SaveState.AbstractCreatureToStringStoryWorld(red, red.pos));
        Assert.Equal("ID.1 RedLizard 0.10.1", SaveState.AbstractCreatureToStringSingleRoomWorld(red, red.pos));
    }

    [Fact]
    public void Looks_KeepTheTrainLizardsColourAndParams()
    {
        Lizard lizard = Spawn(Train);
        LizardGraphics graphics = new LizardGraphics(lizard);
        Color trainColor = ((LizardBreedParams)Train.breedParameters).standardColor;
        // The params and colour are cleared first so the asserts show that Update puts back the
        // Train breed params and its standard colour itself.
        lizard.lizardParams = null;
        lizard.effectColor = Color.red;
        lizard.Update(false);
        Assert.Equal((Train.breedParameters, trainColor), (lizard.lizardParams, lizard.effectColor));
        // Each stage sets the colour to red again, so graphics.Update and then ApplyPalette are
        // each shown to restore the Train colour on their own.
        lizard.effectColor = Color.red;
        graphics.Update();
        Assert.Equal(trainColor, lizard.effectColor);
        lizard.effectColor = Color.red;
        RoomCamera.SpriteLeaser sprites = new RoomCamera.SpriteLeaser(1);
        graphics.ApplyPalette(sprites, null, new RoomPalette());
        Assert.Equal(trainColor, sprites.sprites[0].color);
        Assert.Equal(-1, graphics.overrideHeadGraphic);

        SpineSpikes spikes = new SpineSpikes(graphics, 0);
        // The Train Lizard's spikes are coloured and use twice as many sprites as bumps. The Pink
        // Lizard below uses 0 and exactly bumps.
        Assert.Equal((1, 1f, 3f, spikes.bumps * 2), (spikes.colored, spikes.sizeRangeMin, spikes.sizeRangeMax, spikes.numberOfSprites));
        LizardSpit spit = new LizardSpit(lizard);
        RoomCamera.SpriteLeaser spitSprites = new RoomCamera.SpriteLeaser(2);
        spit.ApplyPalette(spitSprites, null, new RoomPalette());
        // The spit's dot sprite comes out pure red for the Train Lizard, while the Pink Lizard's
        // spit keeps its green.
        Assert.Equal(new Color(1f, 0f, 0f), spitSprites.sprites[spit.DotSprite].color);
    }

    [Fact]
    public void Looks_OtherLizardKeepsItsOwn()
    {
        Lizard pink = Spawn(Template(CreatureTemplate.Type.PinkLizard));
        Color green = new Color(0f, 1f, 0f);
        pink.effectColor = green;
        LizardGraphics graphics = new LizardGraphics(pink);
        pink.Update(false);
        graphics.Update();
        SpineSpikes spikes = new SpineSpikes(graphics, 0);
        RoomCamera.SpriteLeaser spitSprites = new RoomCamera.SpriteLeaser(2);
        new LizardSpit(pink).ApplyPalette(spitSprites, null, new RoomPalette());
        // The Pink Lizard keeps green through both updates, and its head override stays 0, where
        // the Train Lizard's is -1.
        Assert.Equal((green, 0), (pink.effectColor, graphics.overrideHeadGraphic));
        Assert.Equal((0, spikes.bumps), (spikes.colored, spikes.numberOfSprites));
        Assert.Equal(green, spitSprites.sprites[1].color);
    }

    [Fact]
    public void Collide_TrainLizardWithGraphicsThrowsSparks()
    {
        Lizard lizard = Spawn(Train);
        new LizardGraphics(lizard);
        // Chunk 2 is moved to (5, 7) so the check below can tell that sparks come from the
        // colliding chunk's position: 12 sparks there, plus one shock sound.
        lizard.bodyChunks[2].pos = new Vector2(5f, 7f);
        lizard.Collide(null, 2, 0);
        Assert.Equal(12, room.updateList.OfType<Spark>().Count(spark => spark.pos.Equals(new Vector2(5f, 7f))));
        Assert.Equal(new[] { SoundID.Centipede_Shock }, room.sounds);
    }

    [Fact]
    public void Collide_NoSparksForOtherLizardOrOneWithoutGraphics()
    {
        Lizard pink = Spawn(Template(CreatureTemplate.Type.PinkLizard));
        new LizardGraphics(pink);
        pink.Collide(null, 0, 0);
        // A Train Lizard spawned with no LizardGraphics makes no sparks either, so both a Train
        // Lizard and its graphics are needed.
        Spawn(Train).Collide(null, 0, 0);
        Assert.Empty(room.updateList.OfType<Spark>());
        Assert.Empty(room.sounds);
    }

    [Fact]
    public void Immunities_NoDamageFromLizardBitesOrRedCentipedes()
    {
        Lizard lizard = Spawn(Train);
        Lizard biter = Spawn(Train);
        Lizard pink = Spawn(Template(CreatureTemplate.Type.PinkLizard));
        // The biter is itself a Train Lizard. The Train target keeps health 1, while the Pink
        // target drops to -4.
        biter.DamageAttack(lizard.firstChunk, 1f);
        biter.DamageAttack(pink.firstChunk, 1f);
        Assert.Equal((1f, -4f), (lizard.health, pink.health));

        // An electric hit from a centipede with Red set leaves health at 1 and stun at 0. The same
        // hit from a plain centipede drops health from 1 to -1 and sets stun to 3.
        lizard.Violence(new Centipede { Red = true }.firstChunk, null, lizard.firstChunk, null, Creature.DamageType.Electric, 2f, 3f);
        Assert.Equal((1f, 0f), (lizard.health, lizard.stun));
        lizard.Violence(new Centipede().firstChunk, null, lizard.firstChunk, null, Creature.DamageType.Electric, 2f, 3f);
        Assert.Equal((-1f, 3f), (lizard.health, lizard.stun));
    }

    [Fact]
    public void Spears_HeldSpearIsLetGoAndBroken()
    {
        Lizard lizard = Spawn(Train);
        Spear spear = HeldSpear(lizard, new Spear());
        // The tongue is put out first so the assert can show that the update also pulls it back
        // in.
        lizard.tongue.Out = true;
        lizard.Update(false);
        Assert.Null(lizard.grasps[0]);
        Assert.Equal((Weapon.Mode.Free, true, false), (spear.mode, spear.destroyed, lizard.tongue.Out));
        // One plain spear breaks into two fragments and one PuffBallSkin, and makes a single
        // fragment-bounce sound.
        Assert.Equal(2, room.updateList.OfType<ExplosiveSpear.SpearFragment>().Count());
        Assert.Single(room.updateList.OfType<PuffBallSkin>());
        Assert.Equal(new[] { SoundID.Spear_Fragment_Bounce }, room.sounds);
    }

    [Fact]
    public void Spears_ExplosiveExplodesElectricZapsThenBreaks()
    {
        Lizard lizard = Spawn(Train);
        ExplosiveSpear explosive = (ExplosiveSpear)HeldSpear(lizard, new ExplosiveSpear());
        lizard.Update(false);
        // An explosive spear explodes but is not destroyed and leaves no fragments. The two
        // fragments counted later therefore all come from the electric spear.
        Assert.Equal((true, false), (explosive.exploded, explosive.destroyed));
        Assert.Empty(room.updateList.OfType<ExplosiveSpear.SpearFragment>());

        ElectricSpear electric = (ElectricSpear)HeldSpear(lizard, new ElectricSpear());
        lizard.Update(false);
        // The electric spear zaps once, records this lizard as the one electrocuted, and then
        // breaks.
        Assert.Equal((1, lizard, true), (electric.zaps, electric.electrocuted, electric.destroyed));
        Assert.Equal(2, room.updateList.OfType<ExplosiveSpear.SpearFragment>().Count());
    }

    [Fact]
    public void Spears_StuckInFirstChunkIsPulledFreeBittenThenBroken()
    {
        Lizard lizard = Spawn(Train);
        Spear[] spears = { new Spear(), new Spear() };
        for (int i = 0; i < 2; i++)
        {
            room.AddObject(spears[i]);
            spears[i].ChangeMode(Weapon.Mode.StuckInCreature);
            spears[i].stuckInObject = lizard;
            spears[i].stuckInChunk = lizard.bodyChunks[i];
        }
        // A biteDelay of 1 holds the grab back for one update. At 0, the update pulls the spear
        // out of chunk 0 and holds it, and the next update breaks it.
        lizard.biteDelay = 1;
        lizard.Update(false);
        Assert.Null(lizard.grasps[0]);
        lizard.biteDelay = 0;
        lizard.Update(false);
        Assert.Same(spears[0], lizard.grasps[0].grabbed);
        Assert.Equal((Weapon.Mode.Free, null), (spears[0].mode, spears[0].stuckInObject));
        lizard.Update(false);
        Assert.True(spears[0].destroyed);
        // The spear in chunk 1 stays stuck and whole, so only a spear in the first chunk is pulled
        // free.
        Assert.Equal((Weapon.Mode.StuckInCreature, false), (spears[1].mode, spears[1].destroyed));
    }

    [Fact]
    public void Spears_DeadTrainLizardKeepsItsSpear()
    {
        Lizard lizard = Spawn(Train);
        Spear spear = HeldSpear(lizard, new Spear());
        // Once dead, the lizard neither drops nor breaks what it holds.
        lizard.dead = true;
        lizard.Update(false);
        Assert.Same(spear, lizard.grasps[0].grabbed);
        Assert.False(spear.destroyed);
    }

    [Fact]
    public void AI_TrainLizardGetsItsSettingsAndSpitTracker()
    {
        LizardAI ai = new LizardAI(Spawn(Train).abstractCreature, world);
        Assert.Equal((1800, 30), (ai.preyTracker.giveUpOnUnreachablePrey, ai.pathFinder.stepsPerFrame));
        // The AI's module list holds only the red spit AI.
        Assert.Equal(new object[] { ai.redSpitAI }, ai.modules);
        Assert.NotNull(ai.redSpitAI);

        // A template made fresh with the Train type, rather than taken from the static world,
        // still gets the Train settings. By the time its AI is built, the creature's template has
        // been swapped for the shared Train template.
        AbstractCreature stray = new AbstractCreature(world, new CreatureTemplate(MoreSlugcatsEnums.CreatureTemplateType.TrainLizard), null, new WorldCoordinate(0, 1, 1), new EntityID(2));
        Assert.Equal(1800, new LizardAI(stray, world).preyTracker.giveUpOnUnreachablePrey);
        Assert.Same(Train, stray.creatureTemplate);

        LizardAI pinkAI = new LizardAI(Spawn(Template(CreatureTemplate.Type.PinkLizard)).abstractCreature, world);
        // A Pink Lizard's AI keeps the default values: 0, 0 and no spit AI.
        Assert.Equal((0, 0, null), (pinkAI.preyTracker.giveUpOnUnreachablePrey, pinkAI.pathFinder.stepsPerFrame, pinkAI.redSpitAI));
    }

    [Fact]
    public void Voice_TrainLizardIsSilent()
    {
        LizardVoice train = new LizardVoice(Spawn(Train));
        LizardVoice pink = new LizardVoice(Spawn(Template(CreatureTemplate.Type.PinkLizard)));
        // The Train Lizard's love and voice triggers are both None, while the Pink Lizard keeps
        // its normal sounds.
        Assert.Equal((SoundID.None, SoundID.None), (train.GetMyLoveTrigger(), train.GetMyVoiceTrigger()));
        Assert.Equal((SoundID.Lizard_Love, SoundID.Lizard_Voice), (pink.GetMyLoveTrigger(), pink.GetMyVoiceTrigger()));
    }

    [Fact]
    public void MoreSlugcatsOff_HooksChangeNothing()
    {
        ModManager.MSC = false;
        // Rebuilt with MSC off. The next test's constructor turns it back on and rebuilds again.
        StaticWorld.InitStaticWorld();
        Assert.Equal((null, 0f), (Train.name, ((LizardBreedParams)Train.breedParameters).toughness));
        Assert.Equal(default, Relationship(CreatureTemplate.Type.BigSpider, MoreSlugcatsEnums.CreatureTemplateType.TrainLizard));
        Lizard lizard = Spawn(Train);
        new LizardGraphics(lizard);
        lizard.Collide(null, 0, 0);
        // With MSC off, ActAnimation still sees TrainLizard, so the type is not swapped. The
        // collision above adds no sound, and the voice is the normal lizard voice.
        Assert.Equal((false, MoreSlugcatsEnums.CreatureTemplateType.TrainLizard), (lizard.abstractCreature.HypothermiaImmune, lizard.ActAnimation()));
        Assert.Equal(SoundID.Lizard_Voice, new LizardVoice(lizard).GetMyVoiceTrigger());
        Assert.Empty(room.sounds);
    }
}
