/*
 * Provides the fixed set of activity goals offered at registration. The list is built only on the
 * first read of Items and then kept for the life of the instance, so the localized names are
 * looked up once.
 */
using System;
using System.Collections.Generic;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.Core.NetStandard.ViewModels
{
    public class GoalViewModel
    {
        private IEnumerable<Goal> _Items;

        public GoalViewModel()
        {
            
        }

        /// <summary>
        /// Read-only to callers; the first read triggers SetItems and later reads return the same
        /// array.
        /// </summary>
        public IEnumerable<Goal> Items
        {
            get
            {
                if (_Items == null)
                    SetItems();
                return _Items;
            }
            
        }

        /// <summary>
        /// Four goals in rising order of effort: Regular, Active, VeryActive and Nuts. Steps
        /// targets go 10000, 14500, 19000 and 25000, and distance targets 5500, 10500, 13800 and
        /// 18750. Walk times go from 30 minutes to 2 hours. The first two use the walking images
        /// and the last two the running ones.
        /// </summary>
        private void SetItems()
        {
            _Items = new[]{
                new Goal()
                {
                    Name = LocalizationService.Instance.GetLocalizedString("registration_goal_regular_title"),
                    Image="GoalWalk",
                    SelectedImage = "GoalWalkInvert",
                    WalkTime = new TimeSpan(0,30,0),
                    RunTime = new TimeSpan(0,10,0),
                    SwimTime = new TimeSpan(0,15,0),
                    Type = GoalType.Regular,
                    StepsGoal=10000,
                    DistanceGoal=5500
                },
                new Goal() {
                    Name = LocalizationService.Instance.GetLocalizedString("registration_goal_active_title"),
                    Image="GoalWalk",
                    SelectedImage = "GoalWalkInvert",
                    WalkTime = new TimeSpan(1,0,0),
                    RunTime = new TimeSpan(0,20,0),
                    SwimTime = new TimeSpan(0,30,0),
                    Type = GoalType.Active,
                    StepsGoal=14500,
                    DistanceGoal=10500
                },
                new Goal() {
                    Name = LocalizationService.Instance.GetLocalizedString("registration_goal_very_active_title") ,
                    Image="GoalRun",
                    SelectedImage = "GoalRunInvert",
                    WalkTime = new TimeSpan(1,30,0),
                    RunTime = new TimeSpan(0,30,0),
                    SwimTime = new TimeSpan(0,45,0),
                    Type = GoalType.VeryActive,
                    StepsGoal=19000,
                    DistanceGoal=13800
                },
                new Goal()
                {
                    Name = LocalizationService.Instance.GetLocalizedString("registration_goal_nuts_title"),
                    Image="GoalRun",
                    SelectedImage = "GoalRunInvert",
                    WalkTime = new TimeSpan(2,0,0),
                    RunTime = new TimeSpan(1,0,0),
                    SwimTime = new TimeSpan(1,30,0),
                    Type = GoalType.Nuts,
                    StepsGoal=25000,
                    DistanceGoal=18750
                }};
        }

    }
}
