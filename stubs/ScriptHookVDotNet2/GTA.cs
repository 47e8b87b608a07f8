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

        /// <summary>Inside when Z lies between the points' Z and the horizontal distance from the line p1-p2 is at most width / 2.</summary>
        public bool IsInArea(Vector3 pos1, Vector3 pos2, float width)
        {
            float dx = pos2.X - pos1.X, dy = pos2.Y - pos1.Y, length = dx * dx + dy * dy;
            float along = length == 0 ? 0 : System.Math.Max(0, System.Math.Min(1, ((Position.X - pos1.X) * dx + (Position.Y - pos1.Y) * dy) / length));
            float ex = Position.X - pos1.X - along * dx, ey = Position.Y - pos1.Y - along * dy;
            return Position.Z >= System.Math.Min(pos1.Z, pos2.Z) && Position.Z <= System.Math.Max(pos1.Z, pos2.Z)
                && System.Math.Sqrt(ex * ex + ey * ey) <= width / 2;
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
