using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Wraps a state for the states list and the prospect address.
    /// </summary>
    public class StateViewModel : BaseViewModel
    {
        #region Constructors

        public StateViewModel(string name, string abbreviation) : this(new State { Name = name, Abbreviation = abbreviation })
        {
        }

        /// <summary>
        /// A stored address keeps only the abbreviation, which then stands as the name too.
        /// </summary>
        public StateViewModel(string abbreviation) : this(abbreviation, abbreviation)
        {
        }

        public StateViewModel(State state)
        {
            State = state;
        }

        #endregion

        #region Public Properties

        public string Abbreviation => State.Abbreviation;
        public string AddProspectsDescription => NameAbbreviation;
        public string Name => State.Name;
        /// <summary>
        /// Example: "ILLINOIS (IL)"; a state known only by its abbreviation shows just that.
        /// </summary>
        public string NameAbbreviation => Name == Abbreviation ? Abbreviation : $"{Name} ({Abbreviation})";
        public State State { get; }

        #endregion

        public override int CompareTo(object obj)
        {
            var compareResult = base.CompareTo(obj);
            return compareResult != 0 ? compareResult : string.CompareOrdinal(Name, ((StateViewModel)obj).Name);
        }
    }
}
