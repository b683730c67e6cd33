using System;
using System.IO;
using UnityEngine;

// Base of the tests: a clean engine and a fresh persistentDataPath for each test.
public abstract class EngineTest : IDisposable
{
    readonly string dataPath = Directory.CreateTempSubdirectory("game-tests-").FullName;

    protected EngineTest()
    {
        EngineHost.Reset(dataPath);
    }

    public virtual void Dispose()
    {
        Directory.Delete(dataPath, true);
    }
}
