/*
 * Schedules the show and hide animations of the aim slots and records collected aims. init must
 * run before startGame, because startGame reads the task list and table from core.
 * hookBeforeAnimationStart resets the per-slot time cursors to one base delay. It then queues
 * hides for finished slots and shows for empty slots, staggering each by AimDelay.
 * onAimIsCollected takes the first matching unfinished aim part, changes its quantity in the game
 * status and attaches a fly animation whose length grows with distance to a fixed arrival point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Core_Aims {
  public const int AimAppearTime = 600;
  public const int AimDisappearTime = 600;
  public const int AimDelay = 150;
  public const int FlyDuration_Base = 300;
  public const int FlyDuration_OneY = 100;
  private ShuffleMatch3Core core;
  private AimList tasks;
  /// <summary>
  /// One running time cursor per slot. A hide and a show on the same slot play back to back because
  /// each adds its own duration to this cursor.
  /// </summary>
  private int[] aimDelays;
  private int delay_creation;
  private int delay_destruction;
  private bool aim_created;
  private Point arrive_point;
  public Core_Aims() {
  }

  public void startGame() {
    this.tasks = this.core.game_status.tasks;
    this.aimDelays = new int[this.tasks.maxActive];
    // Column -3, and row 65% of the table height floored. For example, height 9 gives 5.85, so row
    // 5.
    this.arrive_point = new Point(-3, Mathf.FloorToInt((float)this.core.algorithm.table.height * 0.65f));
    // When the table has a back modifier, the arrival point is mapped through it once here, and
    // every fly duration is measured against the mapped point.
    if (this.core.algorithm.table.direction_backModifier != null) {
      this.arrive_point = new Point(this.core.algorithm.table.direction_backModifier(this.arrive_point));
    }
  }

  /// <summary>
  /// Every slot restarts from the same base delay, and both stagger counters go back to zero, so
  /// the stagger order restarts at each animation pass.
  /// </summary>
  private void clearDelays(int value) {
    for (int num = 0; num < this.aimDelays.Length; num++) {
      this.aimDelays[num] = value;
    }
    this.delay_destruction = 0;
    this.delay_creation = 0;
  }

  public void init(ShuffleMatch3Core core) {
    this.core = core;
  }

  private void hideAimInSlot(int id) {
    this.tasks.removeFromSlot(id);
    // The nth hide queued in this pass waits n*150 ms more. With base 0, the third hide starts at
    // 300 and its slot cursor ends at 900.
    this.aimDelays[id] += this.delay_destruction * AimDelay;
    this.delay_destruction++;
    int start = this.aimDelays[id];
    this.aimDelays[id] += AimDisappearTime;
    AimsTaskInfo info = new AimsTaskInfo(id, null);
    // A hide carries no aim part, only the slot id.
    StateChange task = StateChange.createNoPoint(CoreStates.AimHide, AimDisappearTime, 0, 0, info, true);
    this.core.algorithm.taskPlanner.addTasksWithDelayAsLastTimeframe(start, new List<StateChange> {
            task
        });
  }

  private void assignNewAimIntoSlot(int id) {
    AimPart task_part = this.tasks.assignNextPartIntoSlot(id);
    // A null part means nothing is left to assign. The slot stays empty and neither the cursor nor
    // delay_creation changes.
    if (task_part != null) {
      this.aimDelays[id] += this.delay_creation * AimDelay;
      this.delay_creation++;
      int start = this.aimDelays[id];
      this.aimDelays[id] += AimAppearTime;
      AimsTaskInfo info = new AimsTaskInfo(id, task_part);
      StateChange task = StateChange.createNoPoint(CoreStates.AimShow, AimAppearTime, 0, 0, info, true);
      this.core.algorithm.taskPlanner.addTasksWithDelayAsLastTimeframe(start, new List<StateChange> {
                task
            });
    }
  }

  /// <summary>
  /// In multitask mode only slot 0 is hidden, and only once the whole task list is finished.
  /// Otherwise each finished slot is hidden on its own.
  /// </summary>
  private void pepareHideFinishedAims() {
    if (this.tasks.multitask) {
      if (this.tasks.isFinished()) {
        this.hideAimInSlot(0);
      }
    } else {
      List<int> finished_slots = this.tasks.getFinishedSlotsIds();
      for (int i = 0; i < finished_slots.Count; i++) {
        this.hideAimInSlot(finished_slots[i]);
      }
    }
  }

  private void prepareShowNextAims() {
    // aim_created is only ever set to true, so in multitask mode empty slots are filled on the
    // first pass only.
    if (this.tasks.multitask && this.aim_created) {
      return;
    }
    List<int> emptySlotsIds = this.tasks.getEmptySlotsIds();
    for (int i = 0; i < emptySlotsIds.Count; i++) {
      this.assignNewAimIntoSlot(emptySlotsIds[i]);
    }
    this.aim_created = true;
  }

  /// <summary>
  /// Hides are queued before shows. A slot emptied by removeFromSlot can then be refilled in the
  /// same pass, and its show starts after the hide on that slot's cursor.
  /// </summary>
  public void hookBeforeAnimationStart(int delay) {
    this.clearDelays(delay);
    this.pepareHideFinishedAims();
    this.prepareShowNextAims();
  }

  /// <summary>
  /// The duration uses the larger axis distance. From (2,7) to (-3,5) the distances are 5 and 2, so
  /// 300 + 5*100 = 800 ms.
  /// </summary>
  private int getFlyDuration(Point p) {
    Point dist = new Point(this.arrive_point.x - p.x, this.arrive_point.y - p.y);
    int maxDist = Math.Max(Math.Abs(dist.x), Math.Abs(dist.y));
    return FlyDuration_Base + maxDist * FlyDuration_OneY;
  }

  /// <summary>
  /// Nothing is recorded once the main level is finished. In multitask mode all aim parts are
  /// searched, not just the active ones.
  /// </summary>
  public void onAimIsCollected(int delay, FigureDetonation info, Point p, int task_id, int task_tag = 0) {
    if (this.core.gameRunner.mainLevelFinished) {
      return;
    }
    List<AimPart> activeAims = this.tasks.activeAims;
    if (this.tasks.multitask) {
      activeAims = this.tasks.aimParts;
    }
    for (int i = 0; i < activeAims.Count; i++) {
      AimPart task_part = activeAims[i];
      // A task_tag of 0 matches any tag. Only the first matching unfinished part is counted, and
      // the method returns after it.
      if (task_part != null && task_part.taskType == task_id && (task_tag == 0 || task_tag == task_part.taskTag) && !task_part.isFinished()) {
        int partModifier = -1;
        if (this.tasks.multitask) {
          // Single-task mode changes the quantity by -1. Multitask mode uses the part's
          // scoreModeMultiplier instead.
          partModifier = task_part.scoreModeMultiplier;
        }
        this.core.game_status.changeTaskQuantity(task_part.partId, partModifier, false);
        AimTaskCollected task_info = new AimTaskCollected(task_part, partModifier);
        StateChange task = StateChange.create(CoreStates.AimCollect, p, this.getFlyDuration(p), delay, 0, task_info, false);
        info.addAnimationAction(p, task);
        return;
      }
    }
  }
}
