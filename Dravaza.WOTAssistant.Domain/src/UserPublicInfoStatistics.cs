/*
 * Stores an account's public info for the day, week and two-week periods, rejecting null for every
 * period so that each slot, once set, always holds an object.
 */
using System;
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.Domain
{
    /// <summary>
    /// KnownType lets a data contract serializer recognise UserPublicInfo behind the
    /// interface-typed properties.
    /// </summary>
    [KnownType(typeof(UserPublicInfo))]
    public class UserPublicInfoStatistics : IUserPublicInfoStatistics
    {
        /// <summary>
        /// The fields start null and stay null until their property is first assigned; only the
        /// setters guard against null.
        /// </summary>
        private IUserPublicInfo _dayStatisticsPublicInfo;
        private IUserPublicInfo _twoWeeksStatisticsPublicInfo;
        private IUserPublicInfo _weekStatisticsPublicInfo;

        public long AccountId { get; set; }

        public IUserPublicInfo DayStatisticsPublicInfo {
            get { return _dayStatisticsPublicInfo; }
            set 
            {
                // A null assignment throws ArgumentNullException and leaves the previous value in
                // place.
                if (value == null)
                    throw new ArgumentNullException("value");
                _dayStatisticsPublicInfo = value;
            }
        }

        public IUserPublicInfo WeekStatisticsPublicInfo { 
            get { return _weekStatisticsPublicInfo; }
            set 
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                _weekStatisticsPublicInfo = value;
            }
        }

        public IUserPublicInfo TwoWeeksStatisticsPublicInfo {
            get { return _twoWeeksStatisticsPublicInfo; }
            set 
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                _twoWeeksStatisticsPublicInfo = value;
            }
        }
    }
}
