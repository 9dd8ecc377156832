/*
 * Splits the child book entries into active, not active, completed and failed groups. It then
 * reorders siblings so each group sits after its header row, sets each entry's animator flags and
 * rebuilds the layout. Each entry lands in exactly one group.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BookObjectiveManager : ExtendedMonoBehaviour
{
    public Transform activeRow;
    public Transform notActiveRow;
    public Transform completedRow;
    public Transform failedRow;

    public string boolSuccess = "Completed";
    public string boolFailed = "Failed";

    protected void OnEnable()
    {
        var objectives = transform.GetComponentsInChildren<BookObjective>();

        // The groups take precedence in the order completed, failed, active. Inactive objectives
        // and anything left over fall into not active, so an objective that is both done and
        // failed counts as completed.
        var completed = new System.Func<BookObjective, bool>(
            (o) => { return o.Objective.done && !o.Objective.inactive(); });
        var failed = new System.Func<BookObjective, bool>(
            (o) => { return o.Objective.failed && !o.Objective.inactive() && !completed(o); });
        var active = new System.Func<BookObjective, bool>(
            (o) => { return o.Objective.current && !o.Objective.inactive() && !completed(o) && !failed(o); });
        var notActive = new System.Func<BookObjective, bool>(
            (o) => { return !completed(o) && !failed(o) && !active(o); });

        var activeObjectives = objectives.Where(active);
        var notActiveObjectives = objectives.Where(notActive);
        var completedObjectives = objectives.Where(completed);
        var failedObjectives = objectives.Where(failed);

        var ts =
            new[] { activeRow }.Concat(
            activeObjectives.Select(o => o.transform)).Concat(
            new[] { notActiveRow }).Concat(
            notActiveObjectives.Select(o => o.transform)).Concat(
            new[] { completedRow }).Concat(
            completedObjectives.Select(o => o.transform)).Concat(
            new[] { failedRow }).Concat(
            failedObjectives.Select(o => o.transform));

        // Every child needs an Animator. Its flags come straight from done and failed, whatever
        // the entry's inactive state or group.
        foreach (var o in objectives)
        {
            o.GetComponent<Animator>().SetBool(boolSuccess, o.Objective.done && !o.Objective.failed);
            o.GetComponent<Animator>().SetBool(boolFailed, o.Objective.failed);
        }

        int i = 0;

        // Headers and entries are numbered from zero in concatenation order. The Where queries are
        // lazy, so the predicates actually run here.
        foreach (var t in ts)
        {
            t.SetSiblingIndex(i++);
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }
}
