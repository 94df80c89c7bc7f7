/*
 * Prize is both one row of the Prizes table, with properties that raise change notifications, and
 * the reader and writer for that table. The id constructor and getPrizes both go through
 * readPrizes, which adds the where keyword and orders by prizeOrder then prizeId, and build one
 * Prize per row. insert writes the current property values as a new row, and clean deletes all
 * prizes of a contest. Each operation opens its own connection.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using ZenmeVel.control;

namespace ZenmeVel.db
{
    /// <summary>
    /// Premio de un concurso (tabla Prizes)
    /// </summary>
    public class Prize : DBImporter
    {
        /// <summary>
        /// -1 marks a prize not loaded from the table; it matches the default of Works.prizeId in
        /// the schema.
        /// </summary>
        private long prizeId = -1;
        private long contestId;
        private String name;
        private long howMany;
        private long type;
        private long order;

        public long PrizeId
        {
            get { return prizeId; }
            set { prizeId = value; OnPropertyChanged("PrizeId"); }
        }
        public long ContestId
        {
            get { return contestId; }
            set { contestId = value; OnPropertyChanged("ContestId"); }
        }
        public String Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); }
        }
        public long HowMany
        {
            get { return howMany; }
            set { howMany = value; OnPropertyChanged("HowMany"); }
        }
        public long Type
        {
            get { return type; }
            set { type = value; OnPropertyChanged("Type"); }
        }
        public long Order
        {
            get { return order; }
            set { order = value; OnPropertyChanged("Order"); }
        }

        /// <summary>
        /// Used by readPrizes for each row; the base constructor still runs the schema check.
        /// </summary>
        public Prize()
        {
        }

        /// <summary>
        /// Carga el premio. Si no existe, PrizeId queda a -1.
        /// </summary>
        public Prize(long _prizeId)
        {
            // The condition has no "where" because readPrizes adds it. Without a matching row,
            // every property keeps its default.
            List<Prize> prizes = readPrizes("prizeId=" + _prizeId.ToString());
            if (prizes.Count > 0)
            {
                PrizeId = prizes[0].PrizeId;
                ContestId = prizes[0].ContestId;
                Name = prizes[0].Name;
                HowMany = prizes[0].HowMany;
                Type = prizes[0].Type;
                Order = prizes[0].Order;
            }
        }

        /// <summary>
        /// Premios del concurso, por orden
        /// </summary>
        public List<Prize> getPrizes(long _contestId)
        {
            return readPrizes("contestId=" + _contestId.ToString());
        }

        private List<Prize> readPrizes(String condition)
        {
            List<Prize> prizes = new List<Prize>();
            // For condition "contestId=3" this builds "... from Prizes where contestId=3 order by
            // prizeOrder, prizeId", so prizes with equal order are listed by id.
            String sql = "Select prizeId, contestId, name, howMany, type, prizeOrder from Prizes where " + condition + " order by prizeOrder, prizeId";

            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                cn.Open();
                SQLiteDataReader reader = new SQLiteCommand(sql, cn).ExecuteReader();
                while (reader.Read())
                {
                    Prize p = new Prize();
                    p.PrizeId = (Int64)reader["prizeId"];
                    p.ContestId = (Int64)reader["contestId"];
                    p.Name = (String)reader["name"];
                    p.HowMany = (Int64)reader["howMany"];
                    p.Type = (Int64)reader["type"];
                    p.Order = (Int64)reader["prizeOrder"];
                    prizes.Add(p);
                }
                reader.Close();
            }
            return prizes;
        }

        public void insert()
        {
            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                cn.Open();
                SQLiteCommand cmd = new SQLiteCommand("Insert into Prizes (prizeId, contestId, name, howMany, type, prizeOrder) " +
                                                      "values (@prizeId, @contestId, @name, @howMany, @type, @prizeOrder)", cn);
                // PrizeId is the table's primary key, so inserting an id already present raises a
                // constraint error to the caller; an unset PrizeId is written as -1.
                cmd.Parameters.AddWithValue("@prizeId", PrizeId);
                cmd.Parameters.AddWithValue("@contestId", ContestId);
                // A null name is stored as empty text.
                cmd.Parameters.AddWithValue("@name", Name ?? "");
                cmd.Parameters.AddWithValue("@howMany", HowMany);
                cmd.Parameters.AddWithValue("@type", Type);
                cmd.Parameters.AddWithValue("@prizeOrder", Order);
                cmd.ExecuteNonQuery();
            }
        }

        public void clean(long _contestId)
        {
            query("delete from Prizes where contestId=" + _contestId.ToString());
        }
    }
}
