/*
 * Observable model for one calibration item: its type, an image name and a text. Each setter hands
 * its private backing field and the new value to SetObservableProperty, inherited from BaseModel,
 * so all change handling goes through that method.
 */
using System;

namespace ValneRio.Core.NetStandard.Models
{
    public class Calibration : BaseModel
    {
        public CalibrationType Type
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

        private CalibrationType _Type;

        public string ImageName
        {
            get
            {
                return _ImageName;
            }
            set
            {
                SetObservableProperty(ref _ImageName, value);
            }
        }

        private string _ImageName;

        public string CalibrateText
        {
            get
            {
                return _CalibrateText;
            }
            set
            {
                SetObservableProperty(ref _CalibrateText, value);
            }
        }

        private string _CalibrateText;
    }
}
