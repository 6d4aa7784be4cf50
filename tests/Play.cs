using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the example's scenes with the example's commands and keeps what they print.</summary>
public abstract class Play
{
    readonly StringWriter printed = new StringWriter();

    protected Play() => Console.SetOut(printed);

    protected static void Start(int scene) => Program.Start(scene);

    protected static void Do(params string[] commands)
    {
        foreach (var command in commands) Program.Run(command);
    }

    protected string Printed => printed.ToString();

    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static PlayerScript Player => Get<PlayerScript>("Player");
}
