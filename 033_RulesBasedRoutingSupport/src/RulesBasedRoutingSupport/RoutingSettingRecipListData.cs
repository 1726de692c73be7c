/*
 * Carries one routing recipient's settings: the recipient id, optional minimum and maximum
 * thresholds each switched by its own flag, an alternate owner and an order value. The constructor
 * never sets RoutingRecipId, so it stays Guid.Empty unless it is assigned through its property.
 */
using System;

namespace RulesBasedRoutingSupport
{
    public class RoutingSettingRecipListData
    {
        private Guid _routingRecipId;
        private Guid recId;
        /// <summary>
        /// Flags and threshold values are stored independently; nothing here ties a threshold to
        /// its flag or checks that the minimum is at most the maximum.
        /// </summary>
        private bool _useThreshMax; 
        private bool _useThreshMin;

        private double _thresholdMax; 
        private double _thresholdMin;

        private Guid _altOwner;
        /// <summary>
        /// Stored as given, with no check for uniqueness or a starting value.
        /// </summary>
        private int _recipOrder;


        #region Getters & Setters
        public Guid RoutingRecipId
        {
            get { return _routingRecipId; }
            set { _routingRecipId = value; }
        }
        public Guid RecipientId
        {
            get { return recId; }
            set { recId = value; }
        }

        public bool UseThreshMax
        {
            get { return _useThreshMax; }
            set { _useThreshMax = value; }
        }

        public bool UseThreshMin
        {
            get { return _useThreshMin; }
            set { _useThreshMin = value; }
        }

        public double ThresholdMax
        {
            get { return _thresholdMax; }
            set { _thresholdMax = value; }
        }

        public double ThresholdMin
        {
            get { return _thresholdMin; }
            set { _thresholdMin = value; }
        }

        public Guid AltOwner
        {
            get { return _altOwner; }
            set { _altOwner = value; }
        }

        public int RecipOrder
        {
            get { return _recipOrder; }
            set { _recipOrder = value; }
        }
        #endregion

        //public constructor
        public RoutingSettingRecipListData(Guid recipientId, bool useThreshMin, double thresholdmin, bool useThreshMax, double thresholdmax, Guid altOwner, int recipOrder )
        {
            #region Set Data
            // The parameters take the minimum flag and value before the maximum, unlike the
            // assignment order here. Both thresholds are doubles, so swapping them at a call site
            // compiles without any warning.
            RecipientId = recipientId;
            UseThreshMax = useThreshMax;
            ThresholdMax = thresholdmax;
            UseThreshMin = useThreshMin;
            ThresholdMin = thresholdmin;
            AltOwner = altOwner;
            RecipOrder = recipOrder;
            #endregion
        }
    }
}
