/*
 * Spawns repeated waves of twenty hostile peds around the player and keeps them attacking, using
 * the game's script Tick event. Four Tick handlers run in the order they are subscribed. Four bool
 * flags act as a small state machine shared between them: a handler does its work only while its
 * own flag is false. The spawn handler builds a wave, starts an audio file and enables the other
 * three handlers. Either the area check or the all-dead check then stops the audio, deletes all
 * twenty peds and re-enables spawning, so a fresh wave appears at the player's position on the
 * next tick.
 */
using System;
using WMPLib;

using GTA;
using GTA.Native;
using GTA.Math;

namespace ZombiesAttack
{
    /// <summary>
    /// Keeps all wave state in instance fields, because the Tick handlers must share it from one
    /// call to the next.
    /// </summary>
    public class ZombiesAttack : Script
    {
        /// <summary>
        /// These hold the current wave's twenty peds. They are reassigned on every spawn, and each
        /// teardown path deletes all twenty through them before a new spawn replaces them.
        /// </summary>
        public Ped Zombie1;
        public Ped Zombie2;
        public Ped Zombie3;
        public Ped Zombie4;
        public Ped Zombie5;
        public Ped Zombie6;
        public Ped Zombie7;
        public Ped Zombie8;
        public Ped Zombie9;
        public Ped Zombie10;
        public Ped Zombie11;
        public Ped Zombie12;
        public Ped Zombie13;
        public Ped Zombie14;
        public Ped Zombie15;
        public Ped Zombie16;
        public Ped Zombie17;
        public Ped Zombie18;
        public Ped Zombie19;
        public Ped Zombie20;

        /// <summary>
        /// This is false by default, so the very first tick spawns a wave. It is set to true after
        /// spawning and back to false by either teardown path to request the next wave.
        /// </summary>
        bool InitializedOnTickZombieAttacker1;
        /// <summary>
        /// The hash of this relationship group name is computed once, when the script object is
        /// created, and every spawned ped is put in that group.
        /// </summary>
        int EnemyRelationShipGroup2 = Function.Call<int>(GTA.Native.Hash.GET_HASH_KEY, "HATES_PLAYER");

        /// <summary>
        /// One player object is reused across waves: each spawn sets its URL and calls play, and
        /// each teardown calls stop.
        /// </summary>
        WindowsMediaPlayer ZombieAudio = new WindowsMediaPlayer();

        public ZombiesAttack()
        {
            // Within each tick the handlers run in this order: spawn first, then the area check,
            // the dead check and the attack re-issue. The flag handoffs below rely on this order.
            Tick += OnTickZombieAttacker1;
            Tick += PlayerInAreaZombieAttacker1;
            Tick += deadcheckZombieAttacker1;
            Tick += ConstantAttackingZombies;
        }

        /// <summary>
        /// Spawns one wave while its flag is false, placing the peds relative to the player's
        /// position and facing at that moment.
        /// </summary>
        void OnTickZombieAttacker1(object sender, EventArgs e)
        {
            if (!InitializedOnTickZombieAttacker1)
            {
                // Ten spawn points are derived from the player's right and forward vectors. For
                // example, the first lies 26 units to the player's right and the fourth lies 24
                // units ahead. No point is placed to the left or behind.
                Ped PlayerPed = Game.Player.Character;
                Vector3 ForwardVectorRightPed1 = PlayerPed.Position + PlayerPed.RightVector * 26;
                Vector3 ForwardVectorRightPed2 = PlayerPed.Position + PlayerPed.RightVector * 23;
                Vector3 ForwardVectorRightPed3 = PlayerPed.Position + PlayerPed.RightVector * 19;
                Vector3 ForwardVectorForwardPed1 = PlayerPed.Position + PlayerPed.ForwardVector * 24;
                Vector3 ForwardVectorForwardPed2 = PlayerPed.Position + PlayerPed.ForwardVector * 19;
                Vector3 VectorRightPed1 = PlayerPed.Position + PlayerPed.RightVector * 15;
                Vector3 VectorRightPed2 = PlayerPed.Position + PlayerPed.RightVector * 11;
                Vector3 VectorRightPed3 = PlayerPed.Position + PlayerPed.RightVector * 5;
                Vector3 VectorForwardPed1 = PlayerPed.Position + PlayerPed.ForwardVector * 14;
                Vector3 VectorForwardPed2 = PlayerPed.Position + PlayerPed.ForwardVector * 6;
                // Every ped uses the same model hash. Peds 11 to 20 reuse the spawn points of peds
                // 1 to 10 in order, so each point receives two peds.
                Zombie1 = World.CreatePed(new Model(-1404353274), ForwardVectorRightPed1);
                Zombie2 = World.CreatePed(new Model(-1404353274), ForwardVectorRightPed2);
                Zombie3 = World.CreatePed(new Model(-1404353274), ForwardVectorRightPed3);
                Zombie4 = World.CreatePed(new Model(-1404353274), ForwardVectorForwardPed1);
                Zombie5 = World.CreatePed(new Model(-1404353274), ForwardVectorForwardPed2);
                Zombie6 = World.CreatePed(new Model(-1404353274), VectorRightPed1);
                Zombie7 = World.CreatePed(new Model(-1404353274), VectorRightPed2);
                Zombie8 = World.CreatePed(new Model(-1404353274), VectorRightPed3);
                Zombie9 = World.CreatePed(new Model(-1404353274), VectorForwardPed1);
                Zombie10 = World.CreatePed(new Model(-1404353274), VectorForwardPed2);
                Zombie11 = World.CreatePed(new Model(-1404353274), ForwardVectorRightPed1);
                Zombie12 = World.CreatePed(new Model(-1404353274), ForwardVectorRightPed2);
                Zombie13 = World.CreatePed(new Model(-1404353274), ForwardVectorRightPed3);
                Zombie14 = World.CreatePed(new Model(-1404353274), ForwardVectorForwardPed1);
                Zombie15 = World.CreatePed(new Model(-1404353274), ForwardVectorForwardPed2);
                Zombie16 = World.CreatePed(new Model(-1404353274), VectorRightPed1);
                Zombie17 = World.CreatePed(new Model(-1404353274), VectorRightPed2);
                Zombie18 = World.CreatePed(new Model(-1404353274), VectorRightPed3);
                Zombie19 = World.CreatePed(new Model(-1404353274), VectorForwardPed1);
                Zombie20 = World.CreatePed(new Model(-1404353274), VectorForwardPed2);
                // Every ped joins the relationship group whose hash was computed in the field
                // above.
                Function.Call(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, Zombie1, EnemyRelationShipGroup2);
                Function.Call(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, Zombie2, EnemyRelationShipGroup2);
                Function.Call(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, Zombie3, EnemyRelationShipGroup2);
                Function.Call(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, Zombie4, EnemyRelationShipGroup2);
                Function.Call(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, Zombie5, EnemyRelationShipGroup2);
                Function.Call(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, Zombie6, EnemyRelationShipGroup2);
                Function.Call(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, Zombie7, EnemyRelationShipGroup2);
                Function.Call(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, Zombie8, EnemyRelationShipGroup2);
                Function.Call(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, Zombie9, EnemyRelationShipGroup2);
                Function.Call(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, Zombie10, EnemyRelationShipGroup2);
                Function.Call(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, Zombie11, EnemyRelationShipGroup2);
                Function.Call(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, Zombie12, EnemyRelationShipGroup2);
                Function.Call(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, Zombie13, EnemyRelationShipGroup2);
                Function.Call(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, Zombie14, EnemyRelationShipGroup2);
                Function.Call(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, Zombie15, EnemyRelationShipGroup2);
                Function.Call(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, Zombie16, EnemyRelationShipGroup2);
                Function.Call(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, Zombie17, EnemyRelationShipGroup2);
                Function.Call(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, Zombie18, EnemyRelationShipGroup2);
                Function.Call(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, Zombie19, EnemyRelationShipGroup2);
                Function.Call(GTA.Native.Hash.SET_PED_RELATIONSHIP_GROUP_HASH, Zombie20, EnemyRelationShipGroup2);
                // Health is raised to 400 for every ped. The next two blocks turn off ragdoll and
                // critical hits, so each ped takes more damage to kill and is not knocked into a
                // ragdoll.
                Zombie1.Health = 400;
                Zombie2.Health = 400;
                Zombie3.Health = 400;
                Zombie4.Health = 400;
                Zombie5.Health = 400;
                Zombie6.Health = 400;
                Zombie7.Health = 400;
                Zombie8.Health = 400;
                Zombie9.Health = 400;
                Zombie10.Health = 400;
                Zombie11.Health = 400;
                Zombie12.Health = 400;
                Zombie13.Health = 400;
                Zombie14.Health = 400;
                Zombie15.Health = 400;
                Zombie16.Health = 400;
                Zombie17.Health = 400;
                Zombie18.Health = 400;
                Zombie19.Health = 400;
                Zombie20.Health = 400;
                Zombie1.CanRagdoll = false;
                Zombie2.CanRagdoll = false;
                Zombie3.CanRagdoll = false;
                Zombie4.CanRagdoll = false;
                Zombie5.CanRagdoll = false;
                Zombie6.CanRagdoll = false;
                Zombie7.CanRagdoll = false;
                Zombie8.CanRagdoll = false;
                Zombie9.CanRagdoll = false;
                Zombie10.CanRagdoll = false;
                Zombie11.CanRagdoll = false;
                Zombie12.CanRagdoll = false;
                Zombie13.CanRagdoll = false;
                Zombie14.CanRagdoll = false;
                Zombie15.CanRagdoll = false;
                Zombie16.CanRagdoll = false;
                Zombie17.CanRagdoll = false;
                Zombie18.CanRagdoll = false;
                Zombie19.CanRagdoll = false;
                Zombie20.CanRagdoll = false;
                Zombie1.CanSufferCriticalHits = false;
                Zombie2.CanSufferCriticalHits = false;
                Zombie3.CanSufferCriticalHits = false;
                Zombie4.CanSufferCriticalHits = false;
                Zombie5.CanSufferCriticalHits = false;
                Zombie6.CanSufferCriticalHits = false;
                Zombie7.CanSufferCriticalHits = false;
                Zombie8.CanSufferCriticalHits = false;
                Zombie9.CanSufferCriticalHits = false;
                Zombie10.CanSufferCriticalHits = false;
                Zombie11.CanSufferCriticalHits = false;
                Zombie12.CanSufferCriticalHits = false;
                Zombie13.CanSufferCriticalHits = false;
                Zombie14.CanSufferCriticalHits = false;
                Zombie15.CanSufferCriticalHits = false;
                Zombie16.CanSufferCriticalHits = false;
                Zombie17.CanSufferCriticalHits = false;
                Zombie18.CanSufferCriticalHits = false;
                Zombie19.CanSufferCriticalHits = false;
                Zombie20.CanSufferCriticalHits = false;
                // This is the first fight task. ConstantAttackingZombies repeats it on every tick
                // once its flag is cleared below.
                Zombie1.Task.FightAgainst(Game.Player.Character);
                Zombie2.Task.FightAgainst(Game.Player.Character);
                Zombie3.Task.FightAgainst(Game.Player.Character);
                Zombie4.Task.FightAgainst(Game.Player.Character);
                Zombie5.Task.FightAgainst(Game.Player.Character);
                Zombie6.Task.FightAgainst(Game.Player.Character);
                Zombie7.Task.FightAgainst(Game.Player.Character);
                Zombie8.Task.FightAgainst(Game.Player.Character);
                Zombie9.Task.FightAgainst(Game.Player.Character);
                Zombie10.Task.FightAgainst(Game.Player.Character);
                Zombie11.Task.FightAgainst(Game.Player.Character);
                Zombie12.Task.FightAgainst(Game.Player.Character);
                Zombie13.Task.FightAgainst(Game.Player.Character);
                Zombie14.Task.FightAgainst(Game.Player.Character);
                Zombie15.Task.FightAgainst(Game.Player.Character);
                Zombie16.Task.FightAgainst(Game.Player.Character);
                Zombie17.Task.FightAgainst(Game.Player.Character);
                Zombie18.Task.FightAgainst(Game.Player.Character);
                Zombie19.Task.FightAgainst(Game.Player.Character);
                Zombie20.Task.FightAgainst(Game.Player.Character);
                // The audio path is fixed. Playback starts with each wave and is stopped by both
                // teardown paths.
                ZombieAudio.URL = @"C:\ZombieAudio\ZOMBIEAUDIO.wav";
                ZombieAudio.controls.play();
                // Clearing these three flags enables the other handlers. Because they run after
                // this one in the same tick, the area check, the dead check and the attack
                // re-issue all begin on the spawn tick itself.
                InitializeddeadcheckZombieAttacker1 = false;
                InitializedPlayerInAreaZombieAttacker1 = false;
                InitializedConstantAttackingZombies1 = false;
                // This is set last, so no second wave spawns until a teardown path clears it
                // again.
                InitializedOnTickZombieAttacker1 = true;
            }
        }

        /// <summary>
        /// This starts as true, so the area check does nothing before the first wave exists. It is
        /// cleared on spawn and set again by either teardown path.
        /// </summary>
        bool InitializedPlayerInAreaZombieAttacker1 = true;

        /// <summary>
        /// Tears the wave down as soon as the player is outside the checked area, without waiting
        /// for the peds to die.
        /// </summary>
        void PlayerInAreaZombieAttacker1(object sender, EventArgs e)
        {
            if (!InitializedPlayerInAreaZombieAttacker1)
            {
                // The area is a square 200 wide, centred on the current position of Zombie3 and
                // re-read every tick. Its height runs from 1000.1 below Zombie3 to 1000.1 above. Once
                // the player falls outside it, the wave is torn down even if most peds are still
                // alive.
                if (!Game.Player.Character.IsInArea(Zombie3.Position + new Vector3(-100, 0, -1000.1f), Zombie3.Position + new Vector3(100, 0, 1000.1f), 200))
                {

                    // The attack re-issue is disabled before the deletes. ConstantAttackingZombies
                    // runs later in this same tick and would otherwise give tasks to deleted peds.
                    InitializedConstantAttackingZombies1 = true;
                    // Stopping the audio here means it plays only while a wave is up.
                    ZombieAudio.controls.stop();
                    // All twenty peds are deleted, whether alive or dead.
                    Zombie1.Delete();
                    Zombie2.Delete();
                    Zombie3.Delete();
                    Zombie4.Delete();
                    Zombie5.Delete();
                    Zombie6.Delete();
                    Zombie7.Delete();
                    Zombie8.Delete();
                    Zombie9.Delete();
                    Zombie10.Delete();
                    Zombie11.Delete();
                    Zombie12.Delete();
                    Zombie13.Delete();
                    Zombie14.Delete();
                    Zombie15.Delete();
                    Zombie16.Delete();
                    Zombie17.Delete();
                    Zombie18.Delete();
                    Zombie19.Delete();
                    Zombie20.Delete();
                    // Clearing the spawn flag makes OnTickZombieAttacker1 spawn a new wave on the
                    // next tick, around wherever the player now is. The dead check is disabled, so
                    // it cannot also tear down this wave in the same tick.
                    InitializedOnTickZombieAttacker1 = false;
                    InitializeddeadcheckZombieAttacker1 = true;
                    InitializedPlayerInAreaZombieAttacker1 = true;
                }
            }
        }

        /// <summary>
        /// This starts as true. It is cleared only while a wave exists, and either teardown path
        /// sets it again.
        /// </summary>
        bool InitializeddeadcheckZombieAttacker1 = true;

        /// <summary>
        /// Tears the wave down after a pause, but only once every one of its peds is dead.
        /// </summary>
        void deadcheckZombieAttacker1(object sender, EventArgs e)
        {
            if (!InitializeddeadcheckZombieAttacker1)
            {
                // Each of the twenty peds must both exist and be dead. If any one has stopped
                // existing, the condition stays false, and only the area check can end that wave.
                if (Entity.Exists(Zombie1) && Zombie1.IsDead && Entity.Exists(Zombie2) && Zombie2.IsDead && Entity.Exists(Zombie3) && Zombie3.IsDead && Entity.Exists(Zombie4) && Zombie4.IsDead && Entity.Exists(Zombie5) && Zombie5.IsDead && Entity.Exists(Zombie6) && Zombie6.IsDead && Entity.Exists(Zombie7) && Zombie7.IsDead && Entity.Exists(Zombie8) && Zombie8.IsDead && Entity.Exists(Zombie9) && Zombie9.IsDead && Entity.Exists(Zombie10) && Zombie10.IsDead && Entity.Exists(Zombie11) && Zombie11.IsDead && Entity.Exists(Zombie12) && Zombie12.IsDead && Entity.Exists(Zombie13) && Zombie13.IsDead && Entity.Exists(Zombie14) && Zombie14.IsDead && Entity.Exists(Zombie15) && Zombie15.IsDead && Entity.Exists(Zombie16) && Zombie16.IsDead && Entity.Exists(Zombie17) && Zombie17.IsDead && Entity.Exists(Zombie18) && Zombie18.IsDead && Entity.Exists(Zombie19) && Zombie19.IsDead && Entity.Exists(Zombie20) && Zombie20.IsDead)
                {
                    // As in the area path, the attack re-issue is disabled before anything else,
                    // so it stops on the same tick.
                    InitializedConstantAttackingZombies1 = true;
                    ZombieAudio.controls.stop();
                    // Script.Wait pauses this script for 7000 milliseconds. The bodies stay in the
                    // world for that time before they are deleted.
                    Script.Wait(7000);
                    // The deletes and flag changes match the area path, so both ways of ending a
                    // wave leave the same state behind.
                    Zombie1.Delete();
                    Zombie2.Delete();
                    Zombie3.Delete();
                    Zombie4.Delete();
                    Zombie5.Delete();
                    Zombie6.Delete();
                    Zombie7.Delete();
                    Zombie8.Delete();
                    Zombie9.Delete();
                    Zombie10.Delete();
                    Zombie11.Delete();
                    Zombie12.Delete();
                    Zombie13.Delete();
                    Zombie14.Delete();
                    Zombie15.Delete();
                    Zombie16.Delete();
                    Zombie17.Delete();
                    Zombie18.Delete();
                    Zombie19.Delete();
                    Zombie20.Delete();
                    // This is the same handoff as the area path: a new wave spawns on the next
                    // tick, and both checks stay off until it does.
                    InitializedOnTickZombieAttacker1 = false;
                    InitializedPlayerInAreaZombieAttacker1 = true;
                    InitializeddeadcheckZombieAttacker1 = true;
                }
            }
        }

        /// <summary>
        /// This starts as true. It is cleared on spawn and set again before the deletes in each
        /// teardown.
        /// </summary>
        bool InitializedConstantAttackingZombies1 = true;

        /// <summary>
        /// Re-issues the fight task to all twenty peds on every tick while a wave is active,
        /// including peds that are already dead.
        /// </summary>
        void ConstantAttackingZombies(object sender, EventArgs e)
        {
            if (!InitializedConstantAttackingZombies1)
            {
                // The task targets Game.Player.Character as it stands on each tick.
                Zombie1.Task.FightAgainst(Game.Player.Character);
                Zombie2.Task.FightAgainst(Game.Player.Character);
                Zombie3.Task.FightAgainst(Game.Player.Character);
                Zombie4.Task.FightAgainst(Game.Player.Character);
                Zombie5.Task.FightAgainst(Game.Player.Character);
                Zombie6.Task.FightAgainst(Game.Player.Character);
                Zombie7.Task.FightAgainst(Game.Player.Character);
                Zombie8.Task.FightAgainst(Game.Player.Character);
                Zombie9.Task.FightAgainst(Game.Player.Character);
                Zombie10.Task.FightAgainst(Game.Player.Character);
                Zombie11.Task.FightAgainst(Game.Player.Character);
                Zombie12.Task.FightAgainst(Game.Player.Character);
                Zombie13.Task.FightAgainst(Game.Player.Character);
                Zombie14.Task.FightAgainst(Game.Player.Character);
                Zombie15.Task.FightAgainst(Game.Player.Character);
                Zombie16.Task.FightAgainst(Game.Player.Character);
                Zombie17.Task.FightAgainst(Game.Player.Character);
                Zombie18.Task.FightAgainst(Game.Player.Character);
                Zombie19.Task.FightAgainst(Game.Player.Character);
                Zombie20.Task.FightAgainst(Game.Player.Character);
            }
        }
    }
}
