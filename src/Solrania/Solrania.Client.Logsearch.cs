/*
 * Holds the data shapes for log searches: an account query input, individual log records, the
 * query output with a total, an expand input and a progress status. Each class has a
 * field-by-field constructor with defaults and a copy constructor that returns early on null,
 * leaving the defaults.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Solrania;

namespace Solrania {
/// <summary>
/// Start and End default to default(Timestamp) and are assigned as-is. All string filters default
/// to "", and OrderAsc defaults to false.
/// </summary>
public class LogsearchAccountIn {
public Timestamp Start;
public Timestamp End;
public String Level = "";
public String Payload = "";
public String Query = "";
public String OrderBy = "";
public bool OrderAsc = false;
/// <summary>
/// LastLevel is an int here, while LogsearchAccountLog.Level is a long.
/// </summary>
public int LastLevel = 0;
public long LastTime = 0;
public LogsearchAccountIn(Timestamp _start = default(Timestamp), Timestamp _end = default(Timestamp), string _level = "", string _payload = "", string _query = "", string _orderby = "", bool _orderasc = false, int _lastlevel = 0, long _lasttime = 0) {
    Start = _start;
    End = _end;
    Level = _level;
    Payload = _payload;
    Query = _query;
    OrderBy = _orderby;
    OrderAsc = _orderasc;
    LastLevel = _lastlevel;
    LastTime = _lasttime;
}
public LogsearchAccountIn(LogsearchAccountIn _copy) {
    if (_copy == null) {
        return;
    }
    this.Start = _copy.Start;
    this.End = _copy.End;
    this.Level = _copy.Level;
    this.Payload = _copy.Payload;
    this.Query = _copy.Query;
    this.OrderBy = _copy.OrderBy;
    this.OrderAsc = _copy.OrderAsc;
    this.LastLevel = _copy.LastLevel;
    this.LastTime = _copy.LastTime;
}
}

/// <summary>
/// A flat record whose Time and Level are long; the copy constructor copies all eleven fields one
/// by one.
/// </summary>
public class LogsearchAccountLog {
public String ID = "";
public long Time = 0;
public String Message = "";
public long Level = 0;
public String Subroutine = "";
public String Container = "";
public String Proj = "";
public String Env = "";
public String Allocation = "";
public String Payload = "";
public String Machine = "";
public LogsearchAccountLog(string _id = "", long _time = 0, string _message = "", long _level = 0, string _subroutine = "", string _container = "", string _proj = "", string _env = "", string _allocation = "", string _payload = "", string _machine = "") {
    ID = _id;
    Time = _time;
    Message = _message;
    Level = _level;
    Subroutine = _subroutine;
    Container = _container;
    Proj = _proj;
    Env = _env;
    Allocation = _allocation;
    Payload = _payload;
    Machine = _machine;
}
public LogsearchAccountLog(LogsearchAccountLog _copy) {
    if (_copy == null) {
        return;
    }
    this.ID = _copy.ID;
    this.Time = _copy.Time;
    this.Message = _copy.Message;
    this.Level = _copy.Level;
    this.Subroutine = _copy.Subroutine;
    this.Container = _copy.Container;
    this.Proj = _copy.Proj;
    this.Env = _copy.Env;
    this.Allocation = _copy.Allocation;
    this.Payload = _copy.Payload;
    this.Machine = _copy.Machine;
}
}

/// <summary>
/// Total is stored separately from Logs, and neither constructor derives it from Logs.Count; for
/// example, new LogsearchAccountOut(list, 0) keeps Total at 0 whatever the list holds.
/// </summary>
public class LogsearchAccountOut {
public long Total = 0;
public List<LogsearchAccountLog> Logs = new List<LogsearchAccountLog>();
public LogsearchAccountOut(List<LogsearchAccountLog> _logs = null, long _total = 0) {
    if (_logs != null) {
        Logs = _logs;
    }
    Total = _total;
}
/// <summary>
/// The Logs list is shared with _copy rather than duplicated.
/// </summary>
public LogsearchAccountOut(LogsearchAccountOut _copy) {
    if (_copy == null) {
        return;
    }
    if (_copy.Logs != null) {
        this.Logs = _copy.Logs;
    }
    this.Total = _copy.Total;
}
}

/// <summary>
/// All three fields are copied directly; LogTime is a long like LogsearchAccountLog.Time.
/// </summary>
public class LogsearchExpandIn {
public long LogTime = 0;
public String Payload = "";
public bool After = false;
public LogsearchExpandIn(long _logtime = 0, string _payload = "", bool _after = false) {
    LogTime = _logtime;
    Payload = _payload;
    After = _after;
}
public LogsearchExpandIn(LogsearchExpandIn _copy) {
    if (_copy == null) {
        return;
    }
    this.LogTime = _copy.LogTime;
    this.Payload = _copy.Payload;
    this.After = _copy.After;
}
}

/// <summary>
/// Step and Total are independent ints, and nothing here keeps Step within Total.
/// </summary>
public class LogsearchLogsStatus {
public String Status = "";
public int Step = 0;
public int Total = 0;
public LogsearchLogsStatus(string _status = "", int _step = 0, int _total = 0) {
    Status = _status;
    Step = _step;
    Total = _total;
}
public LogsearchLogsStatus(LogsearchLogsStatus _copy) {
    if (_copy == null) {
        return;
    }
    this.Status = _copy.Status;
    this.Step = _copy.Step;
    this.Total = _copy.Total;
}
}

} // Solrania
