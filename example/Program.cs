// The host's part and no more: loads TrainFix.dll's plug-in as BepInEx does, calls its OnEnable as Unity does, turns
// More Slugcats on, builds the world, plays a train lizard in a room and prints what the game then sees.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using LizardCosmetics;
using MoreSlugcats;

// OnEnable runs here, before the world is built or any creature made, so whatever it sets up is
// already in place when the templates, lizards and graphics below are created.
BepInPlugin plugin = Host.LoadPlugin();
Console.WriteLine($"plug-in: {plugin.Name} {plugin.Version} ({plugin.GUID}), enabled");
ModManager.MSC = true;
StaticWorld.InitStaticWorld();
// creatureTemplates is indexed by a type's Index, its place in creation order, and is null until
// InitStaticWorld has run.
CreatureTemplate train = StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index];
// Each template's relationships array is indexed by the other creature's type Index, so this reads
// how big spiders regard train lizards.
CreatureTemplate.Relationship spiderFear = StaticWorld.creatureTemplates[CreatureTemplate.Type.BigSpider.Index].relationships[train.type.Index];
Console.WriteLine($"template: {train.name}; big spiders towards it: {spiderFear.type} {spiderFear.intensity}");

World world = new World();
Room room = new Room();
Lizard lizard = Host.Spawn(world, room, train, 1);
Lizard pink = Host.Spawn(world, room, StaticWorld.creatureTemplates[CreatureTemplate.Type.PinkLizard.Index], 2);
Lizard rival = Host.Spawn(world, room, train, 3);
Console.WriteLine($"spawned: Winterized {lizard.abstractCreature.Winterized}, HypothermiaImmune {lizard.abstractCreature.HypothermiaImmune}");
// The AI finds its lizard through abstractCreature.realizedCreature, so it has to be built after
// Spawn has set that.
LizardAI ai = new LizardAI(lizard.abstractCreature, world);
// The constructor also makes itself the lizard's graphicsModule.
LizardGraphics graphics = new LizardGraphics(lizard);
Console.WriteLine($"in play: type {lizard.Template.type}, template {lizard.Template.name}");
Console.WriteLine($"AI: gives up on unreachable prey after {ai.preyTracker.giveUpOnUnreachablePrey}, {ai.pathFinder.stepsPerFrame} pathing steps a frame, spit tracker a module: {ai.modules.Contains(ai.redSpitAI)}");
LizardVoice voice = new LizardVoice(lizard);
Console.WriteLine($"voice: {voice.GetMyVoiceTrigger()}, love: {voice.GetMyLoveTrigger()}; a pink lizard's voice: {new LizardVoice(pink).GetMyVoiceTrigger()}");

SpineSpikes spikes = new SpineSpikes(graphics, 0);
LizardSpit spit = new LizardSpit(lizard);
// Two sprites, because DotSprite is 1: with only one, reading the dot's colour below would go out
// of range.
RoomCamera.SpriteLeaser spitSprites = new RoomCamera.SpriteLeaser(2);
// A null camera does here, as LizardSpit.ApplyPalette's own body never reads rCam.
spit.ApplyPalette(spitSprites, null, new RoomPalette());
graphics.Update();
Console.WriteLine($"looks: colour {lizard.effectColor}, tail segments {lizard.lizardParams.tailSegments}, head graphic {graphics.overrideHeadGraphic}; spikes coloured {spikes.colored}, size {spikes.sizeRangeMin} to {spikes.sizeRangeMax}, {spikes.numberOfSprites} sprites for {spikes.bumps} bumps; spit dot {spitSprites.sprites[spit.DotSprite].color}");

Spear spear = new Spear();
// Adding the spear first sets its room before the lizard grabs it.
room.AddObject(spear);
lizard.GrabInanimate(spear.firstChunk);
lizard.tongue.Out = true;
lizard.Update(false);
// Last throws if no sound has been played in the room yet.
Console.WriteLine($"held spear: destroyed {spear.destroyed}, {room.updateList.OfType<ExplosiveSpear.SpearFragment>().Count()} fragments, {room.updateList.OfType<PuffBallSkin>().Count()} puffball skin, tongue out {lizard.tongue.Out}, sound {room.sounds.Last()}");

lizard.Collide(pink, 0, 0);
Console.WriteLine($"collision: {room.updateList.OfType<Spark>().Count()} sparks, sound {room.sounds.Last()}");

// With dmgFac 1 the damage dealt is the biting lizard's biteDamage; health starts at 1, so 1 -
// health below is the total lost.
rival.DamageAttack(lizard.firstChunk, 1f);
rival.DamageAttack(pink.firstChunk, 1f);
Console.WriteLine($"bites of a train lizard: the train lizard loses {1f - lizard.health} health, the pink lizard {1f - pink.health}");
Console.WriteLine($"saved: {SaveState.AbstractCreatureToStringStoryWorld(lizard.abstractCreature, lizard.abstractCreature.pos)}");

public static class Host
{
    // as BepInEx: the class in TrainFix.dll that derives from BaseUnityPlugin and is marked [BepInPlugin], created; as Unity: its OnEnable called
    public static BepInPlugin LoadPlugin()
    {
        // Single throws unless exactly one type in the assembly derives from BaseUnityPlugin and
        // carries [BepInPlugin].
        Type type = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "TrainFix.dll")).GetTypes().Single(t => t.IsSubclassOf(typeof(BaseUnityPlugin)) && t.GetCustomAttribute<BepInPlugin>() != null);
        // GetMethod by name finds OnEnable only if it is public; the instance is not kept after
        // the call.
        type.GetMethod("OnEnable").Invoke(Activator.CreateInstance(type), null);
        return type.GetCustomAttribute<BepInPlugin>();
    }

    // as the game: a creature of that template spawned, realized and put in the room
    public static Lizard Spawn(World world, Room room, CreatureTemplate template, int id)
    {
        // The id is both the EntityID and the y of the position, in room 0 at x 10: id 2 gives
        // ID.2 at 0.10.2.
        AbstractCreature creature = new AbstractCreature(world, template, null, new WorldCoordinate(0, 10, id), new EntityID(id));
        creature.realizedCreature = new Lizard(creature, world);
        room.AddObject(creature.realizedCreature);
        return (Lizard)creature.realizedCreature;
    }
}
