/*
 * Times database commands in DEBUG builds only; other builds drop the calls. BeginTrack starts a
 * new stopwatch, and EndTrack stops it, checks it against 250 ms and keeps the command text in a
 * field shared by every instance.
 */
using System;
using System.Diagnostics;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Npgsql;

namespace Torvoza.Galtenix.Library {
  class SqlQueryTracker {
    private Stopwatch timer;
    private static string lastQuery;

    [Conditional("DEBUG")]
    public void BeginTrack() {
      this.timer = new Stopwatch();
      this.timer.Start();
    }

    [Conditional("DEBUG")]
    public void EndTrack(NpgsqlCommand cmd) {
      this.timer?.Stop();
      // If BeginTrack was never called, the timer is null and the time falls back to -1 ms, which
      // never passes the 250 ms check.
      TimeSpan elapsed = this.timer?.Elapsed ?? TimeSpan.FromMilliseconds(-1);
      string sql = DBUtil.GetCommandText(cmd);

      string whichThread = Frontend.WPF.Utils.ThreadUtil.IsCurrentThreadMainUiThread ? "GUI Thread" : "Background thread";
      if (elapsed.TotalMilliseconds > 250) {
        "############## LONG LASTING QUERY {0} ms!: {1} ##############".FormatWith(elapsed.TotalMilliseconds, whichThread);
      }
      lastQuery = sql;
    }
  }
}
