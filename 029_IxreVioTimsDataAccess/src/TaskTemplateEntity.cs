/*
 * Stores a TaskTemplate as one keyed row whose key is its TaskDefinitionId as text, so templates
 * with the same definition id share a key.
 */
using IxreVio.MobileCore.Models.Sqlite;
using Newtonsoft.Json;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class TaskTemplateEntity : BaseEntity<TaskTemplate>
    {
        public TaskTemplateEntity() : base() { }

        public TaskTemplateEntity(TaskTemplate taskTemplate)
            : base(taskTemplate, taskTemplate.TaskDefinitionId.ToString()) { }

        public void UpdateModel(TaskTemplate taskTemplate)
        {
            base.ResetModel(taskTemplate, taskTemplate.TaskDefinitionId.ToString());
        }
    }
}
