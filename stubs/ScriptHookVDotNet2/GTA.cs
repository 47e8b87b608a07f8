// Stand-in for the game and its script host: a world of peds with no rendering, AI or physics.
// The host's part (raising Tick once a frame) is done by whoever creates the script.
using System;
using System.Threading;
using GTA.Math;

namespace GTA
{
    public abstract class Script
    {
        public event EventHandler Tick;

        /// <summary>What the host does once a frame: runs the Tick handlers in the order subscribed.</summary>
        public void RaiseTick()
        {
            Tick?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Pauses the calling script; nothing of it ticks meanwhile.</summary>
        public static void Wait(int ms)
        {
            Thread.Sleep(ms);
        }
    }

    public struct Model
    {
        public Model(int hash)
        {
            Hash = hash;
        }

        public int Hash { get; }
    }

    public class Entity
    {
        bool deleted;

        public Vector3 Position { get; set; }
        // Every entity faces +Y, with its right along +X.
        public Vector3 ForwardVector { get; } = new Vector3(0, 1, 0);
        public Vector3 RightVector { get; } = new Vector3(1, 0, 0);
        public int Health { get; set; } = 200;
        public bool IsDead => Health <= 0;

        public static bool Exists(Entity entity)
        {
            return entity != null && !entity.deleted;
        }

        public void Delete()
        {
            deleted = true;
        }

        /// <summary>Inside the game's angled area: the rectangle whose two opposite sides, width long, have their
        /// midpoints at p1 and p2 seen from above, between the points' Z. Two points on one vertical make no area.</summary>
        public bool IsInArea(Vector3 pos1, Vector3 pos2, float width)
        {
            float dx = pos2.X - pos1.X, dy = pos2.Y - pos1.Y, length = dx * dx + dy * dy;
            float along = ((Position.X - pos1.X) * dx + (Position.Y - pos1.Y) * dy) / length;
            float across = ((Position.X - pos1.X) * dy - (Position.Y - pos1.Y) * dx) / (float)System.Math.Sqrt(length);
            return length > 0 && along >= 0 && along <= 1 && System.Math.Abs(across) <= width / 2
                && Position.Z >= System.Math.Min(pos1.Z, pos2.Z) && Position.Z <= System.Math.Max(pos1.Z, pos2.Z);
        }
    }

    public class Ped : Entity
    {
        public Ped(Model model)
        {
            Model = model;
        }

        public Model Model { get; }
        public int RelationshipGroup { get; set; }
        public bool CanRagdoll { get; set; } = true;
        public bool CanSufferCriticalHits { get; set; } = true;
        public Tasks Task { get; } = new Tasks();
    }

    public class Tasks
    {
        /// <summary>The ped that this one was last ordered to fight.</summary>
        public Ped FightTarget { get; private set; }
        /// <summary>How many fight orders this ped has been given.</summary>
        public int FightOrders { get; private set; }

        public void FightAgainst(Ped target)
        {
            FightTarget = target;
            FightOrders++;
        }
    }

    public static class World
    {
        public static Ped CreatePed(Model model, Vector3 position)
        {
            return new Ped(model) { Position = position };
        }
    }

    public class Player
    {
        public Ped Character { get; } = new Ped(new Model(0));
    }

    public static class Game
    {
        public static Player Player { get; } = new Player();
    }
}
