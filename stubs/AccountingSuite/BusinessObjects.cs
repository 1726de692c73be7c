// Stand-in for the accounting suite's COM libraries tsComUtils, tsMiddleLayer, tsMiddleLayerBusiness
// and Sage.Business.STO.RulesBasedRouting (interop namespaces Interop.*), as far as
// RulesBasedRoutingSupport and the DM settings screens (049) call them: the routing-setting business objects and the persistent-set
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
        berFirstPerformed = 1,
        // names the DM screens (049) test Begin's result against
        NO_ERROR = berFirstPerformed, tsBeginEndResult_OK = berFirstPerformed
    }

    public interface IPersistentObjectIterator
    {
        object Object { get; }
        bool Next();
        bool IsValid();
    }

    /// <summary>A business object that is saved to the company database.</summary>
    public interface IPersistentObject
    {
    }

    /// <summary>An in-memory set of business objects whose changes are written by UpdateSet.</summary>
    public interface ISupportMemorySet
    {
        void DeleteOnUpdate(IPersistentObject item);
        void UpdateSet();
        void ClearSet();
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
        string RoutingSettingId { get; set; }
        string Name { get; set; }
        bool Sequential { get; set; }
        bool InActive { get; set; }
        string DocumentType { get; set; }
        string ThresholdField { get; set; }
        int DueAlertDays { get; set; }
        int ExpireAlertDays { get; set; }
        int DueDays { get; set; }
        int ExpireDays { get; set; }
        string FinalOwnerId { get; set; }
        string AlternateFinalOwnerId { get; set; }
        bool AllowRecipientsToForward { get; set; }
        string AdvancedFilterCriteria { get; set; }
        // as the DM settings screens (049) edit a setting
        string DocumentSource { get; set; }
        RoutingRecipientSettingMemoryContainer GetRecipientContainer();
        void Save();
        void Delete();
    }

    /// <summary>The recipients of one routing setting (an in-memory persistent set).</summary>
    public interface RoutingRecipientSettingMemoryContainer : Interop.tsMiddleLayerBusiness.ISupportMemorySet
    {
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
        string RoutingRecipientId { get; set; }
        string RoutingSettingId { get; set; }
        string RecipientId { get; set; }
        string AlternateOwner { get; set; }
        bool UsingMaximumThreshold { get; set; }
        bool UsingMinimumThreshold { get; set; }
        double ThresholdMax { get; set; }
        double ThresholdMin { get; set; }
        int RecipientOrder { get; set; }
        void Save();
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
