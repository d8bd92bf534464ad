using System;

namespace Dorrevia.MiniScada.Utilities
{
  /// <summary>
  /// Result of retry block
  /// </summary>
  public interface IRetryResult
  {
    /// <summary>
    /// Executes the code in the try block
    /// </summary>
    void Execute();
  }

  /// <summary>
  /// Result of retry block
  /// </summary>
  public interface IRetryResult<out TResult>
  {
    /// <summary>
    /// Executes the code in the try block and returns the result of the block
    /// </summary>
    /// <returns>The result of the try block</returns>
    TResult Execute();
  }

  /// <summary>
  /// Configuration for retry block
  /// Fluent retry settings; ActionRetryConfiguration returns a new instance for each call.
  /// </summary>
  public interface IRetryConfiguration : IRetryResult
  {
    /// <summary>
    /// Defines how many times the code is called
    /// </summary>
    /// <param name="times">Number of retry attempts</param>
    /// <returns>Configuration of retry block</returns>
    IRetryConfiguration Times(int times);

    /// <summary>
    /// Defines the time between the retry attempts
    /// </summary>
    /// <returns>Configuration of retry block</returns>
    IRetryConfiguration Interval(TimeSpan interval);
  }

  /// <summary>
  /// Configuration for retry block
  /// </summary>
  public interface IRetryConfiguration<out TResult> : IRetryResult<TResult>
  {
    /// <summary>
    /// Defines how many times the code is called.
    /// </summary>
    /// <param name="times">Number of retry attempts</param>
    /// <returns>Configuration of retry block</returns>
    IRetryConfiguration<TResult> Times(int times);

    /// <summary>
    /// Defines the time between the retry attempts.
    /// </summary>
    /// <returns>Configuration of retry block</returns>
    IRetryConfiguration<TResult> Interval(TimeSpan interval);

    /// <summary>
    /// Defines the condition on which will retry attempt be launched.
    /// </summary>
    /// <param name="condition">Function that defines the retry condition.</param>
    /// <returns>Configuration of retry block</returns>
    IRetryConfiguration<TResult> Until(Func<TResult, bool> condition);
  }
}
