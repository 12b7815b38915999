/*
 * Observable model for one health metric display: its type, two circular values, a from-to line
 * range, a minimum and maximum, a title, and a distance text with its unit. Every setter goes
 * through SetObservableProperty from BaseModel with its own private backing field. No property is
 * derived from, or checked against, another; callers set each one.
 */
using System;

namespace ValneRio.Core.NetStandard.Models
{
    public class Health : BaseModel
    {
        public HealthType Type
        {
            get
            {
                return _Type;
            }
            set
            {
                SetObservableProperty(ref _Type, value);
            }
        }

        private HealthType _Type;

        public double CircularValue
        {
            get
            {
                return _CircularValue;
            }
            set
            {
                SetObservableProperty(ref _CircularValue, value);
            }
        }

        private double _CircularValue;

        /// <summary>
        /// Set independently of CircularValue; nothing here keeps the two related, so a caller
        /// changing one must update the other itself.
        /// </summary>
        public double RevertCircularValue
        {
            get
            {
                return _RevertCircularValue;
            }
            set
            {
                SetObservableProperty(ref _RevertCircularValue, value);
            }
        }

        private double _RevertCircularValue;

        /// <summary>
        /// Neither end of the line range is clamped to MinValue or MaxValue, and From is not
        /// required to be below To.
        /// </summary>
        public double LineValueFrom
        {
            get
            {
                return _LineValueFrom;
            }
            set
            {
                SetObservableProperty(ref _LineValueFrom, value);
            }
        }

        private double _LineValueFrom;

        public double LineValueTo
        {
            get
            {
                return _LineValueTo;
            }
            set
            {
                SetObservableProperty(ref _LineValueTo, value);
            }
        }

        private double _LineValueTo;

        /// <summary>
        /// The backing fields are named _ValueMin and _ValueMax, not after these properties.
        /// </summary>
        public double MinValue
        {
            get
            {
                return _ValueMin;
            }
            set
            {
                SetObservableProperty(ref _ValueMin, value);
            }
        }
        
        private double _ValueMin;

        public double MaxValue
        {
            get
            {
                return _ValueMax;
            }
            set
            {
                SetObservableProperty(ref _ValueMax, value);
            }
        }

        private double _ValueMax;

        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetObservableProperty(ref _Title, value);
            }
        }

        private string _Title;

        /// <summary>
        /// Distance is text, not a number, and reads as "--" until first set because of its field
        /// initializer; DistanceUnit starts null.
        /// </summary>
        public string Distance
        {
            get
            {
                return _Distance;
            }
            set
            {
                SetObservableProperty(ref _Distance, value);
            }
        }
        
        public string DistanceUnit
        {
            get
            {
                return _DistanceUnit;
            }
            set
            {
                SetObservableProperty(ref _DistanceUnit, value);
            }
        }
        
        private string _Distance = "--";

        private string _DistanceUnit;
    }
}
