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

    [Fact]
    public void Load_FindsThePluginAndItsHooksRun()
    {
        Assert.Equal(("trainfix", "Train Fix", "1.0.0"), (plugin.GUID, plugin.Name, plugin.Version));
        Assert.Equal("Train Lizard", Train.name);
    }
}
