using System;
using UnityEngine;

// Starts the Game scene, then runs one typed command a line; at the end of its input it saves
// PlayerPrefs, as Unity does on quit.
Host.Start();
string line;
while ((line = Console.ReadLine()) != null) Console.Write(Host.Run(line));
PlayerPrefs.Save();
