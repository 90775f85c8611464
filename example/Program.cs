using System;

/// <summary>
/// The start: does the engine's part (builds each scene, runs frames, sends taps and clicks) and
/// prints what the game shows.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Console.WriteLine("== Effects and animations ==");
        EffectsExample.Run();
        Console.WriteLine();
        Console.WriteLine("== Player, items and the save ==");
        PlayerExample.Run();
        Console.WriteLine();
        Console.WriteLine("== Payments, the storehouse and the windows ==");
        StorehouseExample.Run();
        Console.WriteLine();
        Console.WriteLine("== The port, the boat, the airplane and the order desks ==");
        PortExample.Run();
        Console.WriteLine();
        Console.WriteLine("== The trader ==");
        TraderExample.Run();
        Console.WriteLine();
        Console.WriteLine("== Sowing, harvesting and the ancients ==");
        FarmExample.Run();
        Console.WriteLine();
        Console.WriteLine("== Reminders, statistics and the offerwall ==");
        PluginsExample.Run();
    }
}
