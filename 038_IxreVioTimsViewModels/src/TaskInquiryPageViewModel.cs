/*
 * Backs a read-only task page: Initialize sets the page title, looks up the task's customer in
 * local data for GetCustomer, and wraps the note in a TaskViewModel for binding.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class TaskInquiryPageViewModel : BasePageViewModel
    {
        protected ICustomerDataAccess CustomerDataAccess => mCustomerDataAccess.Value;
        private readonly LazyDependency<ICustomerDataAccess> mCustomerDataAccess = new LazyDependency<ICustomerDataAccess>();

        public TaskViewModel Task { get; set; }

        public Customer GetCustomer()
        {
            return mCustomer;
        }

        /// <summary>
        /// Must run before GetCustomer or Task are read; until then both return null.
        /// </summary>
        public void Initialize(Note task)
        {
            PageTitle = "Task";
            mCustomer = CustomerDataAccess.Select(task.CustomerId);
            Task = new TaskViewModel(task);
        }

        private Customer mCustomer;
    }
}
