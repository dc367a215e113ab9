/*
 * Describes one field on a screen: its label, type, default, tab index and required flag. It also
 * holds an optional minimum and maximum length, value bounds kept as strings, decimal digits,
 * advice header and text, and an optional list of selection items.
 */
using System;
using System.Collections.Generic;

using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Models
{
    public class EisFieldDefinition
    {
        public string AdviceHeader { get; set; }

        public string AdviceText { get; set; }

        public int? DecimalDigits { get; set; }

        public string FieldDefault { get; set; }

        public EisFieldType FieldType { get; set; }

        public bool IsRequired { get; set; }

        public string Label { get; set; }

        public int? LengthMax { get; set; }

        public int? LengthMin { get; set; }

        public Guid ScreenFieldDefinitionId { get; set; }

        public List<EisFieldConstraintValueListItem> SelectionItems { get; set; }

        public int TabIndex { get; set; }

        public string ValueMax { get; set; }

        public string ValueMin { get; set; }
    }
}
