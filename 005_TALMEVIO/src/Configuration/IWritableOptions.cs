/*
 * Options snapshot that can also persist changes made by a callback.
 */
using Microsoft.Extensions.Options;
using System;

namespace TALMEVIO.Configuration;

public interface IWritableOptions<out T> : IOptionsSnapshot<T> where T : class, new()
{
    void Update(Action<T> applyChanges);
}
