/*
 * Read-only wrapper for one IntegrityRuleCheckResult. Each property reads the wrapped result on
 * every access, so nothing is cached. The list's grid columns show the string properties; RoomId
 * and ArticleId are used by the dialog handlers, and Severity has no column.
 */
using Domain.Services.IntegrityRules;
using Frontend.WPF.ViewModel;
using Frontend.Infrastructure.Commands;

namespace Desktop.Rooms.IntegrityRules
{
    public class IntegrityRuleCheckResultViewModel
    {
        private readonly IntegrityRuleCheckResult result;

        public IntegrityRuleCheckResultViewModel(IntegrityRuleCheckResult result)
        {
            this.result = result;
        }

        public int RoomId => this.result.RoomId;

        public string RoomFunctionNumber => this.result.RoomFunctionNumber;

        public string RoomName => this.result.RoomName;

        public int Severity => this.result.Severity;

        public int ArticleId => this.result.ArticleId;

        public string ArticleNumber => this.result.ArticleNumber;

        public string ArticleName => this.result.ArticleName;

        public string ArticleField => this.result.ArticleField;

        public string ArticleFieldValue => this.result.ArticleFieldValue;

        public string RdsField => this.result.RdsField;

        public string RdsFieldValue => this.result.RdsFieldValue;
    }
}
