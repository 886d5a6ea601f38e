// The start: builds the scenes, loads scene 0 and plays the commands on standard input, one a line.
using System;
using UnityEngine;

Example.Scenes.Register();
Engine.Start();
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    Example.Commands.Run(line);
}
