/*
 * Exposes a task template's title and text for the template list, and sorts templates by title.
 */
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// One task template offered when adding a task.
    /// </summary>
    public class TaskTemplateViewModel : BaseViewModel
    {
        public TaskTemplateViewModel(TaskTemplate taskTemplate)
        {
            TaskTemplate = taskTemplate;
        }

        public string Body => TaskTemplate.TaskText;
        public TaskTemplate TaskTemplate { get; }
        public string Title => TaskTemplate.TaskTitle;

        public override int CompareTo(object obj)
        {
            var result = base.CompareTo(obj);
            // Ties left by the base comparison are broken by title under current-culture rules.
            // obj must be a TaskTemplateViewModel, or the cast throws.
            return result != 0 ? result : string.Compare(Title, ((TaskTemplateViewModel)obj).Title, System.StringComparison.CurrentCulture);
        }
    }
}
