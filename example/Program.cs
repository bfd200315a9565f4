// Starts the game as Android does, from MainActivity, on the stand-in host: the screen is
// printed as text and taps are typed (tap n, pick n k, row n k, type n text, toggle n, yes, no,
// back, wait seconds, look, quit).
using System;
using AndroidHost;
using ConquerTheWorld.Droid;

Launcher.Start(new MainActivity()).Run(Console.In);
