// Stand-in for the accounting suite's COM libraries tsComUtils, tsMiddleLayer, tsMiddleLayerBusiness
// and Sage.Business.STO.RulesBasedRouting (interop namespaces Interop.*), as far as
// RulesBasedRoutingSupport calls them: the routing-setting business objects and the persistent-set
// interfaces they are read through. Those objects are only made by the suite's object factory
// (SuiteManagerClass.CreateObjectEx), which refuses them here (no accepted library key); the
// classes carry only their COM class identity.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Interop.tsComUtils
{
    public interface IStringCollection
    {
        void Add(string value);
    }

    public interface StringCollection : IStringCollection
    {
    }

    /// <summary>An ordered list of strings, e.g. the property names a set is sorted by.</summary>
    public class StringCollectionClass : StringCollection
    {
        private readonly List<string> _items = new List<string>();

        public void Add(string value)
        {
            _items.Add(value);
        }
    }
}

namespace Interop.tsMiddleLayer
{
    using Interop.tsComUtils;

    /// <summary>A set whose rows come sorted by the named properties.</summary>
    public interface ISupportSorting
    {
        StringCollection Sort { get; set; }
    }
}

namespace Interop.tsMiddleLayerBusiness
{
    public enum BeginEndResult
    {
        berFirstPerformed = 1
    }

    public interface IPersistentObjectIterator
    {
        object Object { get; }
        bool Next();
    }

    public interface IPersistentObjectSet
    {
        IPersistentObjectIterator Begin(out BeginEndResult result);
    }
}

namespace Interop.Sage.Business.STO.RulesBasedRouting
{
    /// <summary>A routing workflow setting.</summary>
    public interface IRoutingSetting
    {
        void Load(string routingSettingId);
        void New();
        string RoutingSettingId { get; }
        string Name { get; }
        bool Sequential { get; }
        bool InActive { get; }
        string DocumentType { get; }
        string ThresholdField { get; }
        int DueAlertDays { get; }
        int ExpireAlertDays { get; }
        int DueDays { get; }
        int ExpireDays { get; }
        string FinalOwnerId { get; }
        string AlternateFinalOwnerId { get; }
        bool AllowRecipientsToForward { get; }
        string AdvancedFilterCriteria { get; }
    }

    public interface RoutingSetting : IRoutingSetting
    {
    }

    [Guid("5B0E3C61-2A8F-4C1B-9E55-0F6C1D2A7B01")]
    public class RoutingSettingClass
    {
    }

    /// <summary>A recipient of a routing workflow setting.</summary>
    public interface IRoutingRecipientSetting
    {
        void New();
    }

    public interface RoutingRecipientSetting : IRoutingRecipientSetting
    {
    }

    [Guid("5B0E3C61-2A8F-4C1B-9E55-0F6C1D2A7B02")]
    public class RoutingRecipientSettingClass
    {
    }

    /// <summary>All routing workflow settings of the company.</summary>
    public interface IRoutingSettingSet
    {
    }

    public interface RoutingSettingSet : IRoutingSettingSet
    {
    }

    [Guid("5B0E3C61-2A8F-4C1B-9E55-0F6C1D2A7B03")]
    public class RoutingSettingSetClass
    {
    }
}
