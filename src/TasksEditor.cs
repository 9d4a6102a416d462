/*
 * Runs as a scene that turns off launcher cameras, loads the world and then draws all of it with
 * no completed tasks. Its Awake is empty, and it reports that it should not start from launch.
 */
using UnityEngine;
using System.Collections.Generic;

public class TasksEditor : GameScene 
{
    public WorldRenderer world;

    public TasksEditor()
    {
    }

    public override void Awake()
    {
    }

    public void Start()
    {
        initEditor();
    }

    private void initEditor()
    {
        Launcher.disableCameras = true;

        WorldHolder.Instance.loadWorld(() =>
                                       {
            world.drawAllWorld(new List<CompletedTask>());
        });
    }

    public override bool shouldStartFromLaunch()
    {
        return false;
    }
}
