// Stand-in for Oracle's ODP.NET client (Oracle.ManagedDataAccess.Client), not Oracle's code:
// parameters and their collection, bound on PostgreSQL by the stand-in's OracleCommand.
using System;
using System.Collections.Generic;
using System.Data;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// Only Char and Varchar2 here; ODP.NET's OracleDbType lists many more types, and this stub
    /// sends any typed parameter as untyped text.
    /// </summary>
    public enum OracleDbType
    {
        Char,
        Varchar2
    }

    public sealed class OracleParameter : IDisposable
    {
        public OracleParameter(string parameterName, object obj)
        {
            ParameterName = parameterName;
            Value = obj;
        }

        public OracleParameter(string parameterName, OracleDbType oraType)
        {
            ParameterName = parameterName;
            OracleDbType = oraType;
        }

        public OracleParameter(string parameterName, OracleDbType oraType, object obj, ParameterDirection direction)
        {
            ParameterName = parameterName;
            OracleDbType = oraType;
            Value = obj;
            Direction = direction;
        }

        public string ParameterName { get; set; }
        public OracleDbType? OracleDbType { get; set; }
        public object Value { get; set; }
        public ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        public void Dispose()
        {
        }
    }

    public sealed class OracleParameterCollection : List<OracleParameter>
    {
        public new OracleParameter Add(OracleParameter parameter)
        {
            base.Add(parameter);
            return parameter;
        }

        public OracleParameter Add(string name, object value) => Add(new OracleParameter(name, value));

        public OracleParameter Add(string name, OracleDbType dbType) => Add(new OracleParameter(name, dbType));
    }
}
