// Runs NgoRenderFeature for two frames on the Unity stand-in, with the volume settings given as arguments,
// and prints what the render context executed in each frame.
using System;
using NGO.Effect.Example;

if (args.Length == 0)
{
    Console.WriteLine("usage: dotnet run --project example -- Component.parameter=value ...");
    Console.WriteLine("  e.g. Inverse.intensity=0.5 Rainbow.scale=2,3 SidePanelSun.color1=1,0.5,0,1 PatternDodge.texture=64x32");
    return 0;
}

var host = new UnityHost();
try
{
    foreach (var assignment in args) host.Set(assignment);
}
catch (ArgumentException e)
{
    Console.Error.WriteLine(e.Message);
    return 1;
}

for (var frame = 1; frame <= 2; frame++)
{
    Console.WriteLine($"frame {frame}:");
    foreach (var command in host.RunFrame()) Console.WriteLine($"  {command}");
}
host.Feature.Dispose();
return 0;
