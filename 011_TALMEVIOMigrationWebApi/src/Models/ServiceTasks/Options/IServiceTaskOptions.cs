namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks.Options
{
    /// <summary>
    /// Marks a class as the options of a service task.
    /// </summary>
    public interface IServiceTaskOptions
    {
    }
}
