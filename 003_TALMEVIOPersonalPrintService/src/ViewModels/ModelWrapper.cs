namespace TALMEVIO.PersonalPrint.Service.ViewModels
{
    /// <summary>
    /// Wrapper class to impose component concerns (i.e. determining selection state) to model classes
    /// </summary>
    /// <typeparam name="T">Model class</typeparam>
    public  class ModelWrapper<T>
    {
        /// <summary>
        /// Model class instance
        /// </summary>
        public T Model { get; set; }
        /// <summary>
        /// CSS classes assigned to each wrapper, based on this wrapper's state
        /// </summary>
        public string Classes { get; set; }
    }

    /// <summary>
    /// Helpers that wrap models into view wrappers and unwrap them again. The non-array forms are
    /// lazy, so a new set of wrappers is built each time the result is enumerated.
    /// </summary>
    public static class ModelWrapperExtensions
    {
        /// <summary>
        /// Converts a collection of models to a collection of type-specific <see cref="ModelWrapper{T}"/> instances (where T is the models's Type).
        /// Offered as a separate extension, so calls may be resolved inferring a collection of models.
        /// </summary>
        /// <typeparam name="TWrapper">Type of wrapper derived from <see cref="ModelWrapper{TModel}"/>, which the current collection of models should be
        /// mapped to.</typeparam>
        /// <typeparam name="TModel">Underlying type of entity to which the wrapper wraps.</typeparam>
        /// <param name="models">Collection of Types to wrap. Typically resolved inferring from invocation.</param>
        /// <returns>A collection of <see cref="ModelWrapper{T}"/> instances based on the given collection of T instances.</returns>
        public static System.Collections.Generic.IEnumerable<TWrapper> ToWrappers<TWrapper, TModel>(this System.Collections.Generic.IEnumerable<TModel> models) 
            where TWrapper: ModelWrapper<TModel>, new()
        {
            // Deferred: wrappers are created on enumeration, so any Classes set on them is lost if
            // the sequence is enumerated again. Use ToWrapperArray when the state must persist.
            return models.Select(m => new TWrapper { Model = m });
        }

        /// <summary>
        /// Converts a collection of models to a type-specific array of <see cref="ModelWrapper{T}"/> instances (where T is the models's Type).
        /// Offered as a separate extension, so calls may be resolved inferring a collection of models.
        /// </summary>
        /// <typeparam name="TWrapper">Type of wrapper derived from <see cref="ModelWrapper{TModel}"/>, which the current collection of models should be
        /// mapped to.</typeparam>
        /// <typeparam name="TModel">Underlying type of entity to which the wrapper wraps.</typeparam>
        /// <param name="models">Collection of Types to wrap. Typically resolved inferring from invocation.</param>
        /// <returns>A collection of <see cref="ModelWrapper{T}"/> instances based on the given collection of T instances..</returns>
        public static TWrapper[] ToWrapperArray<TWrapper, TModel>(this System.Collections.Generic.IEnumerable<TModel> models)
            where TWrapper: ModelWrapper<TModel>, new()
        {
            // Materialising once keeps each wrapper, and any CSS state assigned to it, stable.
            return ToWrappers<TWrapper, TModel>(models).ToArray();
        }
        
        /// <summary>
        /// Converts a collection of models to a collection of type-specific <see cref="ModelWrapper{T}"/> instances (where T is the models's Type),
        /// inside a Task. Convenience method/anti-boilerplate concern to avoid duplicating code repetition of Task extraction, and Task reconstruction.
        /// Offered as a separate extension method on a Task, so the source of the Task (A Task where the Result may be resolved to
        /// an enumerable of M entities).
        /// </summary>
        /// <typeparam name="TWrapper">Type of wrapper derived from <see cref="ModelWrapper{TModel}"/>, which the current collection of models should be
        /// mapped to.</typeparam>
        /// <typeparam name="TModel">Underlying type of entity to which the wrapper wraps.</typeparam>
        /// <param name="modelsTask">A Task, whose result is to be resolved to a collection of specified models to obtain wrappers from.</param>
        /// <returns>A collection of <see cref="ModelWrapper{T}"/> instances based on the given collection of T instances..</returns>
        public static async System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<TWrapper>> ToWrappersAsync<TWrapper, TModel>
            (this System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<TModel>> modelsTask)
            where TWrapper : ModelWrapper<TModel>, new()
        {
            // An exception from the task propagates from here. An empty result yields an empty
            // sequence.
            var models = await modelsTask;

            // Still deferred after the await, so the same re-enumeration caveat as ToWrappers
            // applies.
            return models.Select(m => new TWrapper { Model = m });
        }

        /// <summary>
        /// Converts a collection of models to a type-specific array of <see cref="ModelWrapper{T}"/> instances (where T is the models's Type),
        /// inside a Task. Convenience method/anti-boilerplate concern to avoid duplicating code repetition of Task extraction, and Task reconstruction.
        /// Offered as a separate extension method on a Task, so the source of the Task (A Task where the Result may be resolved to
        /// an enumerable of M entities).
        /// </summary>
        /// <typeparam name="TWrapper">Type of wrapper derived from <see cref="ModelWrapper{TModel}"/>, which the current collection of models should be
        /// mapped to.</typeparam>
        /// <typeparam name="TModel">Underlying type of entity to which the wrapper wraps.</typeparam>
        /// <param name="modelsTask">A Task, whose result is to be resolved to a collection of specified models to obtain wrappers from.</param>
        /// <returns>A collection of <see cref="ModelWrapper{T}"/> instances based on the given collection of T instances..</returns>
        public static async System.Threading.Tasks.Task<TWrapper[]> ToWrapperArrayAsync<TWrapper, TModel>
            (this System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<TModel>> modelsTask) 
            where TWrapper : ModelWrapper<TModel>, new()
        {
            var wrappers = await ToWrappersAsync<TWrapper, TModel>(modelsTask);

            return wrappers.ToArray();
        }

        /// <summary>
        /// Converts a collection of type-specific <see cref="ModelWrapper{T}"/> instances (where T is the models's Type) to a collection of unwrapped
        /// types models.
        /// </summary>
        /// <typeparam name="TWrapper">Type of wrapper derived from <see cref="ModelWrapper{TModel}"/> which the current collection of models is to be unwrapped
        /// to.</typeparam>
        /// <typeparam name="TModel">Underlying type of entity which the wrapper wraps. Ie, an Entity.</typeparam>
        /// <param name="wrappers">Collection of <see cref="ModelWrapper{T}"/> instances to unwrap (where T is the type of <see cref="TModel"> to unwrap to.</param>
        /// <returns>A collection of unwrapped, Entity-typed models.</returns>
        public static System.Collections.Generic.IEnumerable<TModel> ToModels<TWrapper, TModel> (this System.Collections.Generic.IEnumerable<TWrapper> wrappers)
            where TWrapper: ModelWrapper<TModel>
        {
            // The same model instances are returned, not copies.
            return wrappers.Select(m => m.Model);
        }

        /// <summary>
        /// Converts a collection of type-specific <see cref="ModelWrapper{T}"/> instances (where T is the models's Type) to an array of unwrapped
        /// types model.
        /// </summary>
        /// <typeparam name="TWrapper">Type of wrapper derived from <see cref="ModelWrapper{TModel}"/> which the current collection of models is to be unwrapped
        /// to.</typeparam>
        /// <typeparam name="TModel">Underlying type of entity which the wrapper wraps. Ie, an Entity.</typeparam>
        /// <param name="wrappers">Collection of <see cref="ModelWrapper{T}"/> instances to unwrap (where T is the type of <see cref="TModel"> to unwrap to.</param>
        /// <returns>An array of unwrapped, Entity-typed models. Ie, T[] where <see cref="T"/> is the model-type entity.</returns>
        public static TModel[] ToModelArray<TWrapper, TModel>(this System.Collections.Generic.IEnumerable<TWrapper> wrappers)
            where TWrapper: ModelWrapper<TModel>
        {
            return ToModels<TWrapper, TModel>(wrappers).ToArray();
        }
    }
}
