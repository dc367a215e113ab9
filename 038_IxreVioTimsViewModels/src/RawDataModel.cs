/*
 * Plain data holder describing one value for inspection: its raw object and Type, a title,
 * description and string value, a string-keyed property map, and flags for editing and further
 * evaluation.
 */
using System;
using System.Collections.Generic;

namespace IxreVio.Tims.ViewModels
{
    public class RawDataModel
    {
        #region Properties

        public bool CanBeChanged { get; set; }
        
        public bool CanBeFurtherEvaluated { get; set; }
        
        public string Description { get; set; }

        public Guid Id { get; set; }
        
        public Dictionary<string, string> PropertyValueXref { get; set; }

        public object RawData { get; set; }

        public string Title { get; set; }
        
        public Type Type { get; set; }
        
        public string Value { get; set; }

        #endregion
    }
}
