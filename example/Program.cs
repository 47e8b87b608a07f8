// Does the game host's part for ZombiesAttack on the stand-ins of stubs/: creates the script and raises
// its Tick, while standard input plays the player, one action a line.
using System;
using GTA;
using GTA.Math;

static class Program
{
    /// <summary>
    /// Printed for any line that fits no command form, such as a bad number, a wrong word count or
    /// delete 21.
    /// </summary>
    const string Usage = "usage: tick [N] | move X Y Z | kill | delete N (1 to 20) | quit";

    static void Main()
    {
        // The position is set before the script exists, so from its first tick on it sees the
        // player at (0, 0, 10).
        Ped player = Game.Player.Character;
        player.Position = new Vector3(0, 0, 10);
        var script = new ZombiesAttack.ZombiesAttack();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // count starts at 1 so a bare tick raises once; tick 5 raises five times before a
            // single report, and tick -2 parses but raises none.
            int count = 1, number;
            float x = 0, y = 0, z = 0;
            if (words.Length == 0)
                continue;
            if (words[0] == "tick" && (words.Length == 1 || words.Length == 2 && int.TryParse(words[1], out count)))
                for (int i = 0; i < count; i++)
                    script.RaiseTick();
            else if (words[0] == "move" && words.Length == 4 && float.TryParse(words[1], out x) && float.TryParse(words[2], out y) && float.TryParse(words[3], out z))
                player.Position = new Vector3(x, y, z);
            else if (words[0] == "kill" && words.Length == 1)
                for (int n = 1; n <= 20; n++)
                {
                    // Only health is set to 0 here; removing dead zombies is left to the script.
                    if (Entity.Exists(Zombie(script, n)))
                        Zombie(script, n).Health = 0;
                }
            else if (words[0] == "delete" && words.Length == 2 && int.TryParse(words[1], out number) && number >= 1 && number <= 20)
                Zombie(script, number)?.Delete();
            else
            {
                Console.WriteLine(Usage);
                // Skips the status report, which only follows an accepted command.
                continue;
            }
            Console.WriteLine($"> {line.Trim()}: player at {Show(player.Position)}");
            for (int n = 1; n <= 20; n++)
            {
                Ped ped = Zombie(script, n);
                if (Entity.Exists(ped))
                    Console.WriteLine($"  Zombie{n} at {Show(ped.Position)} health {ped.Health} {(ped.IsDead ? "dead" : "alive")} group {ped.RelationshipGroup} "
                        + (ped.Task.FightTarget == player ? $"fighting the player ({ped.Task.FightOrders} orders)" : "not fighting"));
            }
        }
    }

    /// <summary>
    /// Reads the script's public field named Zombie plus the number by reflection, so 7 reads
    /// Zombie7; an unassigned field gives null, which Entity.Exists treats as absent.
    /// </summary>
    static Ped Zombie(ZombiesAttack.ZombiesAttack script, int number)
    {
        return (Ped)typeof(ZombiesAttack.ZombiesAttack).GetField("Zombie" + number).GetValue(script);
    }

    static string Show(Vector3 position)
    {
        // Each coordinate is rounded to even on ties, so 2.5 shows as 2 and 3.5 as 4.
        return $"({Math.Round(position.X)}, {Math.Round(position.Y)}, {Math.Round(position.Z)})";
    }
}
