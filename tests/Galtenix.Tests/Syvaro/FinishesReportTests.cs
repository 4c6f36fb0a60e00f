using System.Reflection;
using Domain;
using SYVARO.Finishes.Reports;
using Xunit;

namespace Galtenix.Tests.Syvaro
{
    // The finishes window lists the reports that apply to its equipment list type: a report whose static
    // choices name "equipment-list-selection=2,3" applies to types 2 and 3 only, also where the selection
    // ends the choices, as the VO windows write them ("&pictures=TRUE&equipment-list-selection=3").
    public sealed class FinishesReportTests
    {
        [Fact]
        public void A_selection_that_ends_the_choices_still_names_the_list_types_it_applies_to()
        {
            var matches = typeof(OccurrencesInRoomReportManager).GetMethod("IsReportMatchingEquipmentListType", BindingFlags.NonPublic | BindingFlags.Instance);
            var forType3 = new OccurrencesInRoomReportManager(3, OccurrencesInRoomReportManager.FLAG_NUMBERS_ROOM_OCCURRENCES, null);

            Assert.True((bool)matches.Invoke(forType3, new object[] { new Report { StaticChoices = "&pictures=TRUE&equipment-list-selection=2,3" } }));
            Assert.False((bool)matches.Invoke(forType3, new object[] { new Report { StaticChoices = "&pictures=TRUE&equipment-list-selection=2,4" } }));
        }
    }
}
