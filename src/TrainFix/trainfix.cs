/*
 * Turns the More Slugcats train lizard into a custom red-lizard variant by hooking creature, AI,
 * graphics, save and static-world methods through the generated On hooks. Vanilla lizard code
 * branches on the template's type, so most hooks rewrite the train lizard template's type to
 * RedLizard just before calling the original. A train lizard is mostly recognised by reference
 * against the StaticWorld.creatureTemplates entry, so that check still holds after the rewrite.
 * The two save hooks flip the type back to TrainLizard before a creature is serialized. The
 * breed-template hook builds the template's parameters, and the Lizard, LizardGraphics and Update
 * hooks keep copying its lizardParams and standardColor onto each realized lizard, with every hook
 * doing its extra work only when ModManager.MSC is true.
 */
using BepInEx;
using LizardCosmetics;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using RWCustom;
using DLCSharedEnums;
using MoreSlugcats;

namespace TrainFix
{
    /// <summary>
    /// Registers the class with BepInEx under the id "trainfix"; BepInEx creates it as a Unity
    /// component, so OnEnable below runs.
    /// </summary>
    [BepInPlugin("trainfix", "Train Fix", "1.0.0")]
    sealed class TrainFix : BaseUnityPlugin
    {
        /// <summary>
        /// Unity calls this when the component is enabled. It only attaches hooks, each a delegate
        /// that receives orig and decides whether to change arguments or state before or after
        /// calling it.
        /// </summary>
        public void OnEnable()
        {
            // After the original constructor, a train lizard is marked not winterized and immune
            // to hypothermia; doing this after orig means these values replace whatever the
            // constructor set.
            On.AbstractCreature.ctor += delegate (On.AbstractCreature.orig_ctor orig, AbstractCreature self, World world, CreatureTemplate creatureTemplate, Creature realizedCreature, WorldCoordinate pos, EntityID ID)
            {
                orig(self, world, creatureTemplate, realizedCreature, pos, ID);
                if (ModManager.MSC && creatureTemplate == StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index])
                {
                    self.Winterized = false;
                    self.HypothermiaImmune = true;
                }
            };
            // The type check passes only while the template still reads TrainLizard; once any hook
            // has rewritten it to RedLizard this is a no-op, and orig runs with the red type
            // either way. Wherever the template is the shared StaticWorld entry, as the reference
            // checks in this class require, the write affects every train lizard at once.
            On.Lizard.ActAnimation += delegate (On.Lizard.orig_ActAnimation orig, Lizard self)
            {
                if (ModManager.MSC && self.Template != null && self.Template.type == MoreSlugcatsEnums.CreatureTemplateType.TrainLizard)
                {
                    self.Template.type = CreatureTemplate.Type.RedLizard;
                }
                return orig(self);
            };
            // Same rewrite as in ActAnimation, so the original bite logic reads the RedLizard
            // type.
            On.Lizard.Bite += delegate (On.Lizard.orig_Bite orig, Lizard self, BodyChunk chunk)
            {
                if (ModManager.MSC && self.Template != null && self.Template.type == MoreSlugcatsEnums.CreatureTemplateType.TrainLizard)
                {
                    self.Template.type = CreatureTemplate.Type.RedLizard;
                }
                orig(self, chunk);
            };
            // Runs after the original collision handling. For a train lizard with a graphics
            // module, each call spawns 12 sparks at the colliding chunk, each moving along
            // Custom.RNV() at a random speed from 4 to 14 (Lerp of 4 and 14 by Random.value). It
            // also plays the centipede shock sound at the main chunk, and the null-conditional
            // room calls skip both when the lizard has no room.
            On.Lizard.Collide += delegate (On.Lizard.orig_Collide orig, Lizard self, PhysicalObject otherObject, int myChunk, int otherChunk)
            {
                orig(self, otherObject, myChunk, otherChunk);
                if (ModManager.MSC && self.Template == StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index] && self.graphicsModule != null)
                {
                    for (int j = 0; j < 12; j++)
                    {
                        self.room?.AddObject(new Spark(self.bodyChunks[myChunk].pos, Custom.RNV() * Mathf.Lerp(4f, 14f, Random.value), new Color(0.7f, 0.7f, 1f), null, 8, 14));
                    }
                    self.room?.PlaySound(SoundID.Centipede_Shock, self.mainBodyChunk.pos);
                }
            };
            On.Lizard.ctor += delegate (On.Lizard.orig_ctor orig, Lizard self, AbstractCreature creature, World world)
            {
                // Captured once so the second check still fires after the type rewrite below; the
                // match is by reference, so it does not depend on the template's current type
                // value.
                bool trainLizard = ModManager.MSC && creature != null && creature.creatureTemplate == StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index];
                if (trainLizard)
                {
                    // Rewritten before orig so the constructor runs through its RedLizard paths.
                    creature.creatureTemplate.type = CreatureTemplate.Type.RedLizard;
                }
                orig(self, creature, world);
                if (trainLizard)
                {
                    // After construction, effectColor and lizardParams are replaced with the
                    // standardColor and params built for the train lizard template in the
                    // BreedTemplate hook, overriding whatever the constructor assigned.
                    self.effectColor = (StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].breedParameters as LizardBreedParams).standardColor;
                    self.lizardParams = StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].breedParameters as LizardBreedParams;
                }
            };
            On.Lizard.DamageAttack += delegate (On.Lizard.orig_DamageAttack orig, Lizard self, BodyChunk chunk, float dmgFac)
            {
                // Here self is the attacking lizard and chunk the target. When the target chunk
                // belongs to a train lizard, any lizard's damage attack reaches orig with a damage
                // factor of 0; a null chunk or a non-lizard target passes through unchanged.
                if (ModManager.MSC && chunk != null && chunk.owner is Lizard lizard && lizard.Template == StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index])
                {
                    dmgFac = 0f;
                }
                orig(self, chunk, dmgFac);
            };
            On.Lizard.GrabInanimate += delegate (On.Lizard.orig_GrabInanimate orig, Lizard self, BodyChunk chunk)
            {
                if (ModManager.MSC && self.Template != null && self.Template.type == MoreSlugcatsEnums.CreatureTemplateType.TrainLizard)
                {
                    self.Template.type = CreatureTemplate.Type.RedLizard;
                }
                orig(self, chunk);
            };
            On.Lizard.Update += delegate (On.Lizard.orig_Update orig, Lizard self, bool eu)
            {
                // The finally block runs the train lizard handling after the original update even
                // when orig throws.
                try
                {
                    orig(self, eu);
                }
                finally
                {
                    // Only living train lizards, matched by reference, are handled, and their
                    // params and color are reapplied on every update.
                    if (ModManager.MSC && self.Template == StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index] && !self.dead)
                    {
                        self.Template.type = CreatureTemplate.Type.RedLizard;
                        self.lizardParams = StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].breedParameters as LizardBreedParams;
                        self.effectColor = (StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].breedParameters as LizardBreedParams).standardColor;
                        // When grasp 0 holds something, only a spear with a first chunk and an
                        // abstract object is handled. Any other held object leaves this block
                        // doing nothing, and the spear search in the else branch is skipped.
                        if (self.grasps[0] != null)
                        {
                            if (self.grasps[0].grabbed is Spear spear && spear.firstChunk != null && spear.abstractPhysicalObject != null)
                            {
                                // All grasps are released first. A spear still in a non-free mode
                                // is then set free and detached from whatever it was stuck in.
                                self.LoseAllGrasps();
                                if (spear.mode != Weapon.Mode.Free)
                                {
                                    spear.ChangeMode(Weapon.Mode.Free);
                                    spear.stuckInObject = null;
                                }
                                // An explosive spear is exploded and not destroyed here. Every
                                // other spear is broken: an electric spear first zaps and
                                // electrocutes this lizard, then fragments, a red puff-ball skin
                                // 10 units along the spear's rotation and a bounce sound are
                                // spawned before the spear is destroyed.
                                if (spear is ExplosiveSpear explosiveSpear)
                                {
                                    explosiveSpear.Explode();
                                }
                                else
                                {
                                    if (spear is ElectricSpear electricSpear)
                                    {
                                        electricSpear.Zap();
                                        electricSpear.Electrocute(self);
                                    }
                                    // Two fragments, each with a direction from Custom.RNV() and a
                                    // random speed between 5 and 10.
                                    for (int k = 0; k < 2; k++)
                                    {
                                        self.room.AddObject(new ExplosiveSpear.SpearFragment(spear.firstChunk.pos, Custom.RNV() * Mathf.Lerp(5f, 10f, Random.value)));
                                    }
                                    self.room.AddObject(new PuffBallSkin(spear.firstChunk.pos + spear.rotation * 10f, Custom.RNV() * Mathf.Lerp(10f, 30f, Random.value), Color.red, Color.Lerp(Color.red, Color.black, 0.3f)));
                                    self.room.PlaySound(SoundID.Spear_Fragment_Bounce, spear.firstChunk.pos);
                                    spear.Destroy();
                                }
                                // A tongue that is still out after the spear is handled is pulled
                                // back.
                                if (self.tongue != null && self.tongue.Out)
                                {
                                    self.tongue.Retract();
                                }
                            }
                        }
                        else if (self.biteDelay == 0 && self.Consious)
                        {
                            // Reached only with an empty grasp 0, a bite delay of 0 and a
                            // conscious lizard. The loop walks the room's drawable objects from
                            // the end and stops at the first spear stuck in this lizard's first
                            // chunk, so at most one spear is pulled per update.
                            if (self.room != null && self.room.drawableObjects.Count > 0)
                            {
                                for (int i = self.room.drawableObjects.Count - 1; i >= 0; i--)
                                {
                                    if (self.room.drawableObjects[i] != null)
                                    {
                                        if (self.room.drawableObjects[i] is Spear spear && spear.abstractPhysicalObject != null && spear.mode == Weapon.Mode.StuckInCreature && spear.stuckInChunk != null && spear.stuckInChunk.owner == self && spear.stuckInChunk == self.firstChunk)
                                        {
                                            // The spear is freed and detached before the lizard
                                            // bites its chunk. If the bite leaves the spear in
                                            // grasp 0, the grasp branch above breaks it on a later
                                            // update.
                                            spear.ChangeMode(Weapon.Mode.Free);
                                            spear.stuckInObject = null;
                                            self.Bite(spear.firstChunk);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            };
            On.Lizard.Violence += delegate (On.Lizard.orig_Violence orig, Lizard self, BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos onAppendagePos, Creature.DamageType type, float damage, float stunBonus)
            {
                // Matched by reference, so this still applies after the template type has been
                // rewritten.
                if (ModManager.MSC && self.Template == StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index])
                {
                    // Only damage whose source chunk belongs to a red centipede is zeroed,
                    // together with its stun bonus. Other sources reach orig unchanged, though the
                    // type rewrite below happens for all of them.
                    if (source != null && source.owner is Centipede centipede && centipede.Red) // remove damage from red centis
                    {
                        damage = 0f;
                        stunBonus = 0f;
                    }
                    self.Template.type = CreatureTemplate.Type.RedLizard;
                }
                orig(self, source, directionAndMomentum, hitChunk, onAppendagePos, type, damage, stunBonus);
            };
            // Rewrites the type before the original aggression logic, as in the Lizard hooks. It
            // checks the type, so it does nothing once the template already reads RedLizard.
            On.LizardAI.AggressiveBehavior += delegate (On.LizardAI.orig_AggressiveBehavior orig, LizardAI self, Tracker.CreatureRepresentation target, float tongueChance)
            {
                if (ModManager.MSC && self.lizard.Template.type == MoreSlugcatsEnums.CreatureTemplateType.TrainLizard)
                {
                    self.lizard.Template.type = CreatureTemplate.Type.RedLizard;
                }
                orig(self, target, tongueChance);
            };
            // Same type rewrite ahead of the original behavior decision, whose return value is
            // passed through unchanged.
            On.LizardAI.DetermineBehavior += delegate (On.LizardAI.orig_DetermineBehavior orig, LizardAI self)
            {
                if (ModManager.MSC && self.lizard.Template.type == MoreSlugcatsEnums.CreatureTemplateType.TrainLizard)
                {
                    self.lizard.Template.type = CreatureTemplate.Type.RedLizard;
                }
                return orig(self);
            };
            // Same type rewrite before the original computes the dynamic relationship, whose
            // result is returned as is.
            On.LizardAI.IUseARelationshipTracker_UpdateDynamicRelationship += delegate (On.LizardAI.orig_IUseARelationshipTracker_UpdateDynamicRelationship orig, LizardAI self, RelationshipTracker.DynamicRelationship dRelation)
            {
                if (ModManager.MSC && self.lizard.Template.type == MoreSlugcatsEnums.CreatureTemplateType.TrainLizard)
                {
                    self.lizard.Template.type = CreatureTemplate.Type.RedLizard;
                }
                return orig(self, dRelation);
            };
            On.LizardAI.ctor += delegate (On.LizardAI.orig_ctor orig, LizardAI self, AbstractCreature creature, World world)
            {
                // A train lizard is recognised either by reference to the StaticWorld entry or by
                // its type still reading TrainLizard, which also covers a template object with the
                // train type that is not that entry. The null checks come first, so a missing
                // creature, template or type yields false instead of throwing.
                bool trainLizard = ModManager.MSC && creature != null && creature.creatureTemplate != null && creature.creatureTemplate.type != null && (creature.creatureTemplate == StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index] || creature.creatureTemplate.type == MoreSlugcatsEnums.CreatureTemplateType.TrainLizard);
                if (trainLizard)
                {
                    // The creature is pinned to the StaticWorld template before its type is
                    // rewritten, so the rewrite lands on the shared entry that the reference
                    // checks compare against.
                    creature.creatureTemplate = StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index];
                    creature.creatureTemplate.type = CreatureTemplate.Type.RedLizard;
                    if (creature.realizedCreature is Lizard lizard)
                    {
                        lizard.Template.type = CreatureTemplate.Type.RedLizard;
                    }
                }
                // As in Lizard.Update, the finally block applies the AI changes even if the
                // original constructor throws.
                try
                {
                    orig(self, creature, world);
                }
                finally
                {
                    // && binds tighter than ||, so any of three cases applies: the creature was
                    // recognised above, its template is the StaticWorld entry now, or the AI's
                    // lizard has that template.
                    if (trainLizard || creature != null && creature.creatureTemplate == StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index] || (self != null && self.lizard != null && self.lizard.Template == StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index]))
                    {
                        if (creature != null)
                        {
                            creature.creatureTemplate = StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index];
                            creature.creatureTemplate.type = CreatureTemplate.Type.RedLizard;
                            // The cast below assumes the realized creature is a Lizard; its
                            // effectColor is set from the train template's standardColor.
                            if (creature.realizedCreature != null)
                            {
                                creature.realizedCreature.Template.type = CreatureTemplate.Type.RedLizard;
                                (creature.realizedCreature as Lizard).effectColor = (StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].breedParameters as LizardBreedParams).standardColor;
                            }
                        }
                        // AI tuning applied only to train lizards: giveUpOnUnreachablePrey becomes
                        // 1800 and the path finder takes 30 steps per frame.
                        self.preyTracker.giveUpOnUnreachablePrey = 1800;
                        self.pathFinder.stepsPerFrame = 30;
                        // A spit tracker is created and added as an AI module only if none exists,
                        // so one already made by the original constructor is not added twice.
                        if (self.redSpitAI == null)
                        {
                            self.redSpitAI = new LizardAI.LizardSpitTracker(self);
                            self.AddModule(self.redSpitAI);
                        }
                    }
                }
            };
            On.LizardAI.Update += delegate (On.LizardAI.orig_Update orig, LizardAI self)
            {
                // Requires a realized creature and a non-null template before rewriting the type
                // ahead of the original AI update.
                if (ModManager.MSC && self.creature != null && self.creature.realizedCreature != null && self.lizard.Template != null && self.lizard.Template.type == MoreSlugcatsEnums.CreatureTemplateType.TrainLizard)
                {
                    self.lizard.Template.type = CreatureTemplate.Type.RedLizard;
                }
                orig(self);
            };
            On.LizardBreeds.BreedTemplate_Type_CreatureTemplate_CreatureTemplate_CreatureTemplate_CreatureTemplate += delegate (On.LizardBreeds.orig_BreedTemplate_Type_CreatureTemplate_CreatureTemplate_CreatureTemplate_CreatureTemplate orig, CreatureTemplate.Type type, CreatureTemplate lizardAncestor, CreatureTemplate pinkTemplate, CreatureTemplate blueTemplate, CreatureTemplate greenTemplate)
            {
                // The original is called with RedLizard in place of TrainLizard, so the base
                // template is built from the red lizard's defaults. The result then gets its
                // TrainLizard type back and its breed parameters are overwritten below.
                bool trainLizard = ModManager.MSC && type == MoreSlugcatsEnums.CreatureTemplateType.TrainLizard;
                if (trainLizard)
                {
                    type = CreatureTemplate.Type.RedLizard;
                }
                CreatureTemplate result = orig(type, lizardAncestor, pinkTemplate, blueTemplate, greenTemplate);
                if (trainLizard)
                {
                    // Restoring the type marks the returned template as the train lizard; the
                    // hooks above rewrite it to RedLizard again at run time.
                    result.type = MoreSlugcatsEnums.CreatureTemplateType.TrainLizard;
                    LizardBreedParams lizardBreedParams = (LizardBreedParams)result.breedParameters;
                    // Pathing costs are collected in these two lists and written into the template
                    // by the loops at the end of this block.
                    List<TileTypeResistance> tileResistances = new List<TileTypeResistance>();
                    List<TileConnectionResistance> connectionResistances = new List<TileConnectionResistance>();
                    // terrainSpeeds slots 1 to 3 are each paired with the floor, climb and wall
                    // tile resistance added right after them. All three tile types are allowed at
                    // cost 1.
                    lizardBreedParams.terrainSpeeds[1] = new LizardBreedParams.SpeedMultiplier(1f, 1f, 1f, 1f);
                    tileResistances.Add(new TileTypeResistance(AItile.Accessibility.Floor, 1f, PathCost.Legality.Allowed));
                    lizardBreedParams.terrainSpeeds[2] = new LizardBreedParams.SpeedMultiplier(1f, 1f, 0.9f, 1f);
                    tileResistances.Add(new TileTypeResistance(AItile.Accessibility.Climb, 1f, PathCost.Legality.Allowed));
                    lizardBreedParams.terrainSpeeds[3] = new LizardBreedParams.SpeedMultiplier(0.9f, 1f, 0.6f, 1f);
                    tileResistances.Add(new TileTypeResistance(AItile.Accessibility.Wall, 1f, PathCost.Legality.Allowed));
                    // Drop-to-climb connections are allowed at cost 4.
                    connectionResistances.Add(new TileConnectionResistance(MovementConnection.MovementType.DropToClimb, 4f, PathCost.Legality.Allowed));
                    lizardBreedParams.bodyRadFac = 1f;
                    lizardBreedParams.pullDownFac = 1f;
                    lizardBreedParams.bodyLengthFac = 1f;
                    lizardBreedParams.limbThickness = 1f;
                    // The tongue is switched off entirely, with zero range, warm-up, segments and
                    // chance.
                    lizardBreedParams.tongue = false;
                    lizardBreedParams.tongueAttackRange = 0f;
                    lizardBreedParams.tongueWarmUp = 0;
                    lizardBreedParams.tongueSegments = 0;
                    lizardBreedParams.tongueChance = 0f;
                    lizardBreedParams.biteDelay = 1;
                    lizardBreedParams.biteInFront = 20f;
                    lizardBreedParams.biteRadBonus = 25f;
                    lizardBreedParams.biteHomingSpeed = 5.4f;
                    lizardBreedParams.biteChance = 1f;
                    lizardBreedParams.getFreeBiteChance = 10f;
                    lizardBreedParams.attemptBiteRadius = 150f;
                    lizardBreedParams.biteDamage = 5f;
                    lizardBreedParams.biteDamageChance = 1f;
                    lizardBreedParams.toughness = 4f;
                    lizardBreedParams.stunToughness = 4f;
                    lizardBreedParams.regainFootingCounter = 1;
                    lizardBreedParams.baseSpeed = 10f;
                    lizardBreedParams.bodyMass = 13f;
                    lizardBreedParams.bodySizeFac = 1.4f;
                    lizardBreedParams.floorLeverage = 6f;
                    lizardBreedParams.maxMusclePower = 14f;
                    lizardBreedParams.wiggleSpeed = 0.5f;
                    lizardBreedParams.wiggleDelay = 15;
                    lizardBreedParams.bodyStiffnes = 0.3f;
                    lizardBreedParams.swimSpeed = 3f;
                    lizardBreedParams.idleCounterSubtractWhenCloseToIdlePos = 50;
                    lizardBreedParams.danger = 1f;
                    lizardBreedParams.aggressionCurveExponent = 0.7f;
                    lizardBreedParams.canExitLounge = false;
                    lizardBreedParams.canExitLoungeWarmUp = true;
                    lizardBreedParams.findLoungeDirection = 0.5f;
                    lizardBreedParams.loungeDistance = 210f;
                    lizardBreedParams.preLoungeCrouch = 25;
                    lizardBreedParams.preLoungeCrouchMovement = -0.3f;
                    lizardBreedParams.loungeSpeed = 3.2f;
                    lizardBreedParams.loungeMaximumFrames = 20;
                    lizardBreedParams.loungePropulsionFrames = 10;
                    lizardBreedParams.loungeJumpyness = 0.5f;
                    lizardBreedParams.loungeDelay = 60;
                    lizardBreedParams.riskOfDoubleLoungeDelay = 0.1f;
                    lizardBreedParams.postLoungeStun = 18;
                    lizardBreedParams.loungeTendensy = 0.2f;
                    // Lerp(1, -1, t) gives 1 - 2t, so the perfect vision angle is 0 and the
                    // peripheral one is 1 - 1.8 = -0.8.
                    lizardBreedParams.perfectVisionAngle = Mathf.Lerp(1f, -1f, 0.5f);
                    lizardBreedParams.periferalVisionAngle = Mathf.Lerp(1f, -1f, 0.9f);
                    lizardBreedParams.biteDominance = 1f;
                    lizardBreedParams.limbSize = 1.5f;
                    lizardBreedParams.stepLength = 0.8f;
                    lizardBreedParams.liftFeet = 0.3f;
                    lizardBreedParams.feetDown = 0.5f;
                    lizardBreedParams.noGripSpeed = 0.75f;
                    lizardBreedParams.limbSpeed = 9f;
                    lizardBreedParams.limbQuickness = 0.8f;
                    lizardBreedParams.limbGripDelay = 1;
                    lizardBreedParams.smoothenLegMovement = true;
                    lizardBreedParams.legPairDisplacement = 0.2f;
                    // This is the color that the Lizard, LizardGraphics and Lizard.Update hooks
                    // copy into effectColor.
                    lizardBreedParams.standardColor = new Color(0.25490196078431371f, 0f, 0.21568627450980393f);
                    lizardBreedParams.walkBob = 3f;
                    lizardBreedParams.tailSegments = 15;
                    lizardBreedParams.tailStiffness = 400f;
                    lizardBreedParams.tailStiffnessDecline = 0.3f;
                    lizardBreedParams.tailLengthFactor = 2.5f;
                    lizardBreedParams.tailColorationStart = 0.1f;
                    lizardBreedParams.tailColorationExponent = 1.2f;
                    lizardBreedParams.headSize = 1.4f;
                    lizardBreedParams.neckStiffness = 0.2f;
                    lizardBreedParams.jawOpenAngle = 150f;
                    lizardBreedParams.jawOpenLowerJawFac = 0.6666667f;
                    lizardBreedParams.jawOpenMoveJawsApart = 23;
                    lizardBreedParams.headGraphics = new int[5];
                    lizardBreedParams.framesBetweenLookFocusChange = 20;
                    lizardBreedParams.tamingDifficulty = 10f;
                    // Both resistances derive from toughness 4: base damage resistance 4 * 2 = 8
                    // and base stun resistance 4.
                    result.baseDamageResistance = lizardBreedParams.toughness * 2f;
                    result.baseStunResistance = lizardBreedParams.toughness;
                    result.doPreBakedPathing = false;
                    result.preBakedPathingAncestor = pinkTemplate;
                    // Per-damage-type resistance entries; electric damage gets 102 in both
                    // columns.
                    result.damageRestistances[(int)Creature.DamageType.Explosion, 0] = 1.9f;
                    result.damageRestistances[(int)Creature.DamageType.Bite, 0] = 2.5f;
                    result.damageRestistances[(int)Creature.DamageType.Bite, 1] = 3f;
                    result.damageRestistances[(int)Creature.DamageType.Electric, 0] = 102f;
                    result.damageRestistances[(int)Creature.DamageType.Electric, 1] = 102f;
                    // Each collected tile cost is written to its accessibility slot.
                    // maxAccessibleTerrain only ever rises, to the highest allowed accessibility,
                    // so with the floor, climb and wall entries it ends at least at (int)Wall and
                    // keeps any higher value it already had.
                    for (int j = 0; j < tileResistances.Count; j++)
                    {
                        result.pathingPreferencesTiles[(int)tileResistances[j].accessibility] = tileResistances[j].cost;
                        if (tileResistances[j].cost.legality == PathCost.Legality.Allowed && result.maxAccessibleTerrain < (int)tileResistances[j].accessibility)
                        {
                            result.maxAccessibleTerrain = (int)tileResistances[j].accessibility;
                        }
                    }
                    // Each collected connection cost replaces the template's cost for that
                    // movement type; here that is only DropToClimb.
                    for (int k = 0; k < connectionResistances.Count; k++)
                    {
                        result.pathingPreferencesConnections[(int)connectionResistances[k].movementType] = connectionResistances[k].cost;
                    }
                    // dangerousToPlayer follows the danger parameter set above, 1.
                    result.dangerousToPlayer = lizardBreedParams.danger;
                    result.wormGrassImmune = true;
                    result.BlizzardWanderer = true;
                    result.BlizzardAdapted = true;
                    result.bodySize = 3f;
                    result.meatPoints = 9;
                    result.visualRadius = 2300f;
                    result.waterVision = 0.7f;
                    result.throughSurfaceVision = 0.95f;
                    result.movementBasedVision = 0.3f;
                    result.waterPathingResistance = 2f;
                    result.name = "Train Lizard";
                }
                return result;
            };
            On.LizardCosmetics.SpineSpikes.ctor += delegate (On.LizardCosmetics.SpineSpikes.orig_ctor orig, SpineSpikes self, LizardGraphics lGraphics, int startSprite)
            {
                orig(self, lGraphics, startSprite);
                // Runs after the original constructor. For a train lizard the spikes are forced
                // colored, with sizes from 1 to 3.
                if (ModManager.MSC && lGraphics.lizard.Template == StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index])
                {
                    self.colored = 1;
                    self.sizeRangeMin = 1f;
                    self.sizeRangeMax = 3f;
                    // The sprite count is recomputed because colored was just changed. With
                    // colored at 1 it is twice the bump count, so 8 bumps give 16 sprites.
                    self.numberOfSprites = self.colored <= 0 ? self.bumps : self.bumps * 2;
                }
            };
            On.LizardGraphics.ApplyPalette += delegate (On.LizardGraphics.orig_ApplyPalette orig, LizardGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
            {
                // Params and color are reset right before the palette is applied, so the original
                // palette code reads the train lizard's standardColor.
                if (ModManager.MSC && self.lizard != null && self.lizard.Template == StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index])
                {
                    self.lizard.lizardParams = StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].breedParameters as LizardBreedParams;
                    self.lizard.effectColor = (StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].breedParameters as LizardBreedParams).standardColor;
                }
                orig(self, sLeaser, rCam, palette);
            };
            On.LizardGraphics.ctor += delegate (On.LizardGraphics.orig_ctor orig, LizardGraphics self, PhysicalObject ow)
            {
                // Checked before orig and kept in a local so the after step still runs; the cast
                // assumes the owner is a Lizard.
                bool trainLizard = ModManager.MSC && (ow as Lizard).Template == StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index];
                if (trainLizard)
                {
                    (ow as Lizard).Template.type = CreatureTemplate.Type.RedLizard;
                    (ow as Lizard).lizardParams = StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].breedParameters as LizardBreedParams;
                    (ow as Lizard).effectColor = (StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].breedParameters as LizardBreedParams).standardColor;
                }
                orig(self, ow);
                if (trainLizard)
                {
                    // After the original constructor, the head graphic override is set to -1 and
                    // params and color are applied again. This way the constructed graphics end
                    // with the train lizard's values.
                    self.overrideHeadGraphic = -1;
                    self.lizard.lizardParams = StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].breedParameters as LizardBreedParams;
                    self.lizard.effectColor = (StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].breedParameters as LizardBreedParams).standardColor;
                }
            };
            On.LizardGraphics.GenerateIvars += delegate (On.LizardGraphics.orig_GenerateIvars orig, LizardGraphics self)
            {
                // Same type rewrite ahead of the original GenerateIvars, whose result is returned
                // unchanged.
                if (ModManager.MSC && self.lizard.Template.type == MoreSlugcatsEnums.CreatureTemplateType.TrainLizard)
                {
                    self.lizard.Template.type = CreatureTemplate.Type.RedLizard;
                }
                return orig(self);
            };
            On.LizardGraphics.Update += delegate (On.LizardGraphics.orig_Update orig, LizardGraphics self)
            {
                // Params and color are set both before the original graphics update and, in the
                // finally block, after it. They therefore hold on entry and again on exit, even if
                // orig throws.
                bool trainLizard = ModManager.MSC && self.lizard.Template == StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index];
                if (trainLizard)
                {
                    self.lizard.lizardParams = StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].breedParameters as LizardBreedParams;
                    self.lizard.effectColor = (StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].breedParameters as LizardBreedParams).standardColor;
                }
                try
                {
                    orig(self);
                }
                finally
                {
                    if (trainLizard)
                    {
                        self.lizard.lizardParams = StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].breedParameters as LizardBreedParams;
                        self.lizard.effectColor = (StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].breedParameters as LizardBreedParams).standardColor;
                    }
                }
            };
            On.LizardSpit.ApplyPalette += delegate (On.LizardSpit.orig_ApplyPalette orig, LizardSpit self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
            {
                orig(self, sLeaser, rCam, palette);
                // After the original palette step, spit from a train lizard gets its DotSprite
                // colored red. The check compares the spitting lizard's abstract template by
                // reference.
                if (ModManager.MSC && self.lizard.abstractCreature.creatureTemplate == StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index])
                {
                    sLeaser.sprites[self.DotSprite].color = Color.red;
                }
            };
            On.LizardVoice.GetMyLoveTrigger += delegate (On.LizardVoice.orig_GetMyLoveTrigger orig, LizardVoice self)
            {
                // Train lizards return SoundID.None instead of a love trigger, so they stay silent
                // there; other lizards get the original result.
                return (!ModManager.MSC || self.lizard.Template != StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index]) ? orig(self) : SoundID.None;
            };
            On.LizardVoice.GetMyVoiceTrigger += delegate (On.LizardVoice.orig_GetMyVoiceTrigger orig, LizardVoice self)
            {
                // Same for the voice trigger: silent for train lizards, the original result for
                // the rest.
                return (!ModManager.MSC || self.lizard.Template != StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index]) ? orig(self) : SoundID.None;
            };
            On.SaveState.AbstractCreatureToStringSingleRoomWorld_AbstractCreature_WorldCoordinate += delegate (On.SaveState.orig_AbstractCreatureToStringSingleRoomWorld_AbstractCreature_WorldCoordinate orig, AbstractCreature critter, WorldCoordinate pos)
            {
                // Before the creature is written to a string, a template that is the train entry
                // but currently reads RedLizard gets its TrainLizard type back, so the saved text
                // names the train lizard. The write is on the shared template, so the
                // type-checking hooks rewrite it to RedLizard again the next time they run.
                if (critter != null && ModManager.MSC && critter.creatureTemplate == StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index] && critter.creatureTemplate.type == CreatureTemplate.Type.RedLizard)
                {
                    critter.creatureTemplate.type = MoreSlugcatsEnums.CreatureTemplateType.TrainLizard;
                }
                return orig(critter, pos);
            };
            On.SaveState.AbstractCreatureToStringStoryWorld_AbstractCreature_WorldCoordinate += delegate (On.SaveState.orig_AbstractCreatureToStringStoryWorld_AbstractCreature_WorldCoordinate orig, AbstractCreature critter, WorldCoordinate pos)
            {
                // Same restore for the story-world save path as for the single-room one above.
                if (critter != null && ModManager.MSC && critter.creatureTemplate == StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index] && critter.creatureTemplate.type == CreatureTemplate.Type.RedLizard)
                {
                    critter.creatureTemplate.type = MoreSlugcatsEnums.CreatureTemplateType.TrainLizard;
                }
                return orig(critter, pos);
            };
            On.StaticWorld.InitStaticWorld += delegate (On.StaticWorld.orig_InitStaticWorld orig)
            {
                // Relationships are set after the original has built all templates, so these
                // entries replace the ones it made.
                orig();
                if (ModManager.MSC)
                {
                    // How other creatures treat the train lizard: big spiders, drop bugs, spitter
                    // spiders and mother spiders are afraid at 0.4, red lizards are aggressive
                    // rivals at 0.1, and vultures ignore it.
                    StaticWorld.creatureTemplates[CreatureTemplate.Type.BigSpider.Index].relationships[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index] = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 0.4f);
                    StaticWorld.creatureTemplates[CreatureTemplate.Type.DropBug.Index].relationships[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index] = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 0.4f);
                    StaticWorld.creatureTemplates[CreatureTemplate.Type.RedLizard.Index].relationships[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index] = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.AgressiveRival, 0.1f);
                    StaticWorld.creatureTemplates[CreatureTemplate.Type.SpitterSpider.Index].relationships[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index] = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 0.4f);
                    StaticWorld.creatureTemplates[CreatureTemplate.Type.Vulture.Index].relationships[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index] = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Ignores, 0f);
                    StaticWorld.creatureTemplates[DLCSharedEnums.CreatureTemplateType.MotherSpider.Index].relationships[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index] = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 0.4f);

                    // How the train lizard treats others: it is afraid of the long-legs kinds at
                    // 0.2, attacks king vultures at 0.2 and miros birds and vultures at 0.4, and
                    // is an aggressive rival of red lizards and other train lizards at 0.1.
                    StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].relationships[CreatureTemplate.Type.BrotherLongLegs.Index] = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 0.2f);
                    StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].relationships[CreatureTemplate.Type.DaddyLongLegs.Index] = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 0.2f);
                    StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].relationships[CreatureTemplate.Type.KingVulture.Index] = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Attacks, 0.2f);
                    StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].relationships[CreatureTemplate.Type.MirosBird.Index] = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Attacks, 0.4f);
                    StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].relationships[CreatureTemplate.Type.RedLizard.Index] = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.AgressiveRival, 0.1f);
                    StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].relationships[CreatureTemplate.Type.Vulture.Index] = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Attacks, 0.4f);
                    StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].relationships[MoreSlugcatsEnums.CreatureTemplateType.HunterDaddy.Index] = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 0.2f);
                    StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].relationships[DLCSharedEnums.CreatureTemplateType.TerrorLongLegs.Index] = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 0.2f);
                    StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].relationships[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index] = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.AgressiveRival, 0.1f);

                    // Train lizards eat zoop lizards at 0.3, and zoop lizards fear them at full
                    // intensity 1.
                    StaticWorld.creatureTemplates[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index].relationships[DLCSharedEnums.CreatureTemplateType.ZoopLizard.Index] = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Eats, 0.3f);
                    StaticWorld.creatureTemplates[DLCSharedEnums.CreatureTemplateType.ZoopLizard.Index].relationships[MoreSlugcatsEnums.CreatureTemplateType.TrainLizard.Index] = new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Afraid, 1f);
                }
            };
        }
    }
}
