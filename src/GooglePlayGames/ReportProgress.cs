/*
 * Declares a progress-report signature: an item id, a progress value, and a callback that receives
 * success.
 */
using System;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
