// Stand-in for HookGen's On.* hooks of Rain World (MonoMod's generated hook assembly): the 26 methods and constructors
// that trainfix.cs hooks, with HookGen's orig_ and hook_ delegate types. `On.T.M += hook` wraps the method's chain:
// the newest hook runs first and its orig calls the one before; the innermost is the stand-in's own body.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;

namespace On
{
    /// <summary>
    /// Hooks take effect here only where a method hands its body to Run; HookGen's On events
    /// instead detour the game's method itself, so every call to it is hooked, whoever makes it.
    /// </summary>
    static class HookChain
    {
        // each method's hooks, kept by the method's orig_ type (the type of a hook's first parameter), oldest first
        static readonly Dictionary<Type, Delegate> hooks = new Dictionary<Type, Delegate>();

        internal static void Hook(Delegate hook, bool add)
        {
            Type orig = hook.GetType().GetMethod("Invoke").GetParameters()[0].ParameterType;
            hooks.TryGetValue(orig, out Delegate all);
            hooks[orig] = add ? Delegate.Combine(all, hook) : Delegate.Remove(all, hook);
        }

        // the method's body wrapped in its hooks, so that a call runs the newest hook first
        internal static T Run<T>(T body) where T : Delegate
        {
            ParameterExpression[] args = typeof(T).GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            T chain = body;
            if (hooks.TryGetValue(typeof(T), out Delegate all) && all != null)
            {
                foreach (Delegate hook in all.GetInvocationList())
                {
                    // The chain is rebuilt and compiled on each call, each hook wrapping the one
                    // before so the last added runs first; HookGen builds its detour when a hook
                    // is added, not per call.
                    chain = Expression.Lambda<T>(Expression.Invoke(Expression.Constant(hook), new Expression[] { Expression.Constant(chain) }.Concat(args)), args).Compile();
                }
            }
            return chain;
        }
    }

    public static class AbstractCreature
    {
        public delegate void orig_ctor(global::AbstractCreature self, World world, CreatureTemplate creatureTemplate, Creature realizedCreature, WorldCoordinate pos, EntityID ID);
        public delegate void hook_ctor(orig_ctor orig, global::AbstractCreature self, World world, CreatureTemplate creatureTemplate, Creature realizedCreature, WorldCoordinate pos, EntityID ID);
        public static event hook_ctor ctor { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
    }

    public static class Lizard
    {
        public delegate void orig_ctor(global::Lizard self, global::AbstractCreature creature, World world);
        public delegate void hook_ctor(orig_ctor orig, global::Lizard self, global::AbstractCreature creature, World world);
        public static event hook_ctor ctor { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
        public delegate CreatureTemplate.Type orig_ActAnimation(global::Lizard self);
        public delegate CreatureTemplate.Type hook_ActAnimation(orig_ActAnimation orig, global::Lizard self);
        public static event hook_ActAnimation ActAnimation { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
        public delegate void orig_Bite(global::Lizard self, BodyChunk chunk);
        public delegate void hook_Bite(orig_Bite orig, global::Lizard self, BodyChunk chunk);
        public static event hook_Bite Bite { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
        public delegate void orig_Collide(global::Lizard self, PhysicalObject otherObject, int myChunk, int otherChunk);
        public delegate void hook_Collide(orig_Collide orig, global::Lizard self, PhysicalObject otherObject, int myChunk, int otherChunk);
        public static event hook_Collide Collide { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
        public delegate void orig_DamageAttack(global::Lizard self, BodyChunk chunk, float dmgFac);
        public delegate void hook_DamageAttack(orig_DamageAttack orig, global::Lizard self, BodyChunk chunk, float dmgFac);
        public static event hook_DamageAttack DamageAttack { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
        public delegate void orig_GrabInanimate(global::Lizard self, BodyChunk chunk);
        public delegate void hook_GrabInanimate(orig_GrabInanimate orig, global::Lizard self, BodyChunk chunk);
        public static event hook_GrabInanimate GrabInanimate { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
        public delegate void orig_Update(global::Lizard self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Lizard self, bool eu);
        public static event hook_Update Update { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
        public delegate void orig_Violence(global::Lizard self, BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos onAppendagePos, Creature.DamageType type, float damage, float stunBonus);
        public delegate void hook_Violence(orig_Violence orig, global::Lizard self, BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos onAppendagePos, Creature.DamageType type, float damage, float stunBonus);
        public static event hook_Violence Violence { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
    }

    public static class LizardAI
    {
        public delegate void orig_ctor(global::LizardAI self, global::AbstractCreature creature, World world);
        public delegate void hook_ctor(orig_ctor orig, global::LizardAI self, global::AbstractCreature creature, World world);
        public static event hook_ctor ctor { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
        public delegate void orig_Update(global::LizardAI self);
        public delegate void hook_Update(orig_Update orig, global::LizardAI self);
        public static event hook_Update Update { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
        public delegate void orig_AggressiveBehavior(global::LizardAI self, Tracker.CreatureRepresentation target, float tongueChance);
        public delegate void hook_AggressiveBehavior(orig_AggressiveBehavior orig, global::LizardAI self, Tracker.CreatureRepresentation target, float tongueChance);
        public static event hook_AggressiveBehavior AggressiveBehavior { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
        public delegate CreatureTemplate.Type orig_DetermineBehavior(global::LizardAI self);
        public delegate CreatureTemplate.Type hook_DetermineBehavior(orig_DetermineBehavior orig, global::LizardAI self);
        public static event hook_DetermineBehavior DetermineBehavior { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
        /// <summary>
        /// Here this returns a CreatureTemplate.Type; the game's UpdateDynamicRelationship returns
        /// a CreatureTemplate.Relationship.
        /// </summary>
        public delegate CreatureTemplate.Type orig_IUseARelationshipTracker_UpdateDynamicRelationship(global::LizardAI self, RelationshipTracker.DynamicRelationship dRelation);
        public delegate CreatureTemplate.Type hook_IUseARelationshipTracker_UpdateDynamicRelationship(orig_IUseARelationshipTracker_UpdateDynamicRelationship orig, global::LizardAI self, RelationshipTracker.DynamicRelationship dRelation);
        public static event hook_IUseARelationshipTracker_UpdateDynamicRelationship IUseARelationshipTracker_UpdateDynamicRelationship { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
    }

    public static class LizardBreeds
    {
        public delegate CreatureTemplate orig_BreedTemplate_Type_CreatureTemplate_CreatureTemplate_CreatureTemplate_CreatureTemplate(CreatureTemplate.Type type, CreatureTemplate lizardAncestor, CreatureTemplate pinkTemplate, CreatureTemplate blueTemplate, CreatureTemplate greenTemplate);
        public delegate CreatureTemplate hook_BreedTemplate_Type_CreatureTemplate_CreatureTemplate_CreatureTemplate_CreatureTemplate(orig_BreedTemplate_Type_CreatureTemplate_CreatureTemplate_CreatureTemplate_CreatureTemplate orig, CreatureTemplate.Type type, CreatureTemplate lizardAncestor, CreatureTemplate pinkTemplate, CreatureTemplate blueTemplate, CreatureTemplate greenTemplate);
        public static event hook_BreedTemplate_Type_CreatureTemplate_CreatureTemplate_CreatureTemplate_CreatureTemplate BreedTemplate_Type_CreatureTemplate_CreatureTemplate_CreatureTemplate_CreatureTemplate { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
    }

    public static class LizardGraphics
    {
        public delegate void orig_ctor(global::LizardGraphics self, PhysicalObject ow);
        public delegate void hook_ctor(orig_ctor orig, global::LizardGraphics self, PhysicalObject ow);
        public static event hook_ctor ctor { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
        public delegate void orig_ApplyPalette(global::LizardGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette);
        public delegate void hook_ApplyPalette(orig_ApplyPalette orig, global::LizardGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette);
        public static event hook_ApplyPalette ApplyPalette { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
        public delegate CreatureTemplate.Type orig_GenerateIvars(global::LizardGraphics self);
        public delegate CreatureTemplate.Type hook_GenerateIvars(orig_GenerateIvars orig, global::LizardGraphics self);
        public static event hook_GenerateIvars GenerateIvars { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
        public delegate void orig_Update(global::LizardGraphics self);
        public delegate void hook_Update(orig_Update orig, global::LizardGraphics self);
        public static event hook_Update Update { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
    }

    public static class LizardSpit
    {
        public delegate void orig_ApplyPalette(global::LizardSpit self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette);
        public delegate void hook_ApplyPalette(orig_ApplyPalette orig, global::LizardSpit self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette);
        public static event hook_ApplyPalette ApplyPalette { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
    }

    public static class LizardVoice
    {
        public delegate SoundID orig_GetMyLoveTrigger(global::LizardVoice self);
        public delegate SoundID hook_GetMyLoveTrigger(orig_GetMyLoveTrigger orig, global::LizardVoice self);
        public static event hook_GetMyLoveTrigger GetMyLoveTrigger { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
        public delegate SoundID orig_GetMyVoiceTrigger(global::LizardVoice self);
        public delegate SoundID hook_GetMyVoiceTrigger(orig_GetMyVoiceTrigger orig, global::LizardVoice self);
        public static event hook_GetMyVoiceTrigger GetMyVoiceTrigger { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
    }

    public static class SaveState
    {
        public delegate string orig_AbstractCreatureToStringSingleRoomWorld_AbstractCreature_WorldCoordinate(global::AbstractCreature critter, WorldCoordinate pos);
        public delegate string hook_AbstractCreatureToStringSingleRoomWorld_AbstractCreature_WorldCoordinate(orig_AbstractCreatureToStringSingleRoomWorld_AbstractCreature_WorldCoordinate orig, global::AbstractCreature critter, WorldCoordinate pos);
        public static event hook_AbstractCreatureToStringSingleRoomWorld_AbstractCreature_WorldCoordinate AbstractCreatureToStringSingleRoomWorld_AbstractCreature_WorldCoordinate { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
        public delegate string orig_AbstractCreatureToStringStoryWorld_AbstractCreature_WorldCoordinate(global::AbstractCreature critter, WorldCoordinate pos);
        public delegate string hook_AbstractCreatureToStringStoryWorld_AbstractCreature_WorldCoordinate(orig_AbstractCreatureToStringStoryWorld_AbstractCreature_WorldCoordinate orig, global::AbstractCreature critter, WorldCoordinate pos);
        public static event hook_AbstractCreatureToStringStoryWorld_AbstractCreature_WorldCoordinate AbstractCreatureToStringStoryWorld_AbstractCreature_WorldCoordinate { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
    }

    public static class StaticWorld
    {
        public delegate void orig_InitStaticWorld();
        public delegate void hook_InitStaticWorld(orig_InitStaticWorld orig);
        public static event hook_InitStaticWorld InitStaticWorld { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
    }

    namespace LizardCosmetics
    {
        public static class SpineSpikes
        {
            public delegate void orig_ctor(global::LizardCosmetics.SpineSpikes self, global::LizardGraphics lGraphics, int startSprite);
            public delegate void hook_ctor(orig_ctor orig, global::LizardCosmetics.SpineSpikes self, global::LizardGraphics lGraphics, int startSprite);
            public static event hook_ctor ctor { add => HookChain.Hook(value, true); remove => HookChain.Hook(value, false); }
        }
    }
}
