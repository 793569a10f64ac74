/*
 * The start: does Unity's part for the loader scripts and no more. Builds the scene for the
 * channel in the first argument (--splash adds the splash), then runs frames at about 60 a second
 * until Application.Quit or the end of its input, taking between frames one command a line from
 * standard input (see Host and the README).
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using UnityEngine;

static class Program
{
    static void Main(string[] args)
    {
        var channel = args.FirstOrDefault(a => !a.StartsWith("--")) ?? "baidu";
        if (!Scene.Channels.Contains(channel))
        {
            Console.Error.WriteLine("channel: one of " + string.Join(", ", Scene.Channels));
            Environment.Exit(2);
        }
        Scene.Build(channel, args.Contains("--splash"));

        var commands = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                commands.Add(line);
            }
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        var host = new Host();
        while (!Application.HasQuit)
        {
            string command;
            if (!host.HasFrames && commands.TryTake(out command))
            {
                if (!host.Perform(command))
                    break;
            }
            else if (!host.HasFrames && commands.IsCompleted)
            {
                break;
            }
            host.RunFrame();
        }
    }
}
