/*
 * Runs a list of mini-routes one after another. Each route gets the same scene and parameters plus
 * a continuation that starts the next one. When the queue is empty, the final callback runs if it
 * is not null.
 */
#define LOG_OFF
using System.Collections.Generic;
using UnityEngine;

public class MiniRouteRunner
{
    public static void startMiniRoute(GameScene scene,
                                      MiniRouteParams args,
                                      List<MiniRoute> list,
                                      CallbackVoid callback)
    {
        Queue<MiniRoute> queue = new Queue<MiniRoute>(list);
        // Declared before assignment so the delegate can refer to itself.
        CallbackVoid nextTask = null;
        nextTask = delegate()
        {
            if (queue.Count > 0)
            {
                var route = queue.Dequeue();
                bool next_called = false;
                route(scene, args, delegate()
                {
                    // Guards against a route calling its continuation twice, which would otherwise
                    // skip the following route.
                    if (!next_called)
                    {
                        next_called = true;
                        nextTask();
                    }
                });
            }
            else if (callback != null)
            {
                callback();
            }
        };
        nextTask();
    }
}
