/*
 * Plain settable description of one goal: a name, normal and selected images, walk, run and swim
 * durations, step and distance targets, a goal type and a selection flag.
 */
using System;

namespace ValneRio.Core.NetStandard.Models
{
    public class Goal
    {
        public string Name { get; set; }

        public string Image { get; set; }

        public string SelectedImage { get; set; }

        public TimeSpan WalkTime { get; set; }

        public TimeSpan RunTime { get; set; }

        public TimeSpan SwimTime { get; set; }

        public GoalType Type { get; set; }

        public int StepsGoal { get; set; }

        public int DistanceGoal { get; set; }

        public bool Selected { get; set; }
    }
}
