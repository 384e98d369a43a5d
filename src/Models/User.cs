/*
 * Reads and writes rows of the CourseRegistrationUsers table as User objects, through a SqlCommand
 * the caller supplies on an open connection. Each method sets CommandText, and every method except
 * FetchAll adds parameters without clearing the existing ones. A caller reusing one command must
 * therefore clear Parameters between calls, as Users/Edit does. A null or non-positive Id marks a
 * user not yet stored, and Save fills it in.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Collections.Generic;
using CourseRegistration.Helpers;

namespace CourseRegistration.Models
{
	public class User
	{
		private Nullable<int> id;
		private string firstName;
		private string lastName;
		private string login;

		public Nullable<int> Id { get { return id; } set { id = value; } }
		public string FirstName { get { return firstName; } set { firstName = value; } }
		public string LastName { get { return lastName; } set { lastName = value; } }
		public string Login { get { return login; } set { login = value; } }

		/// <summary>
		/// Returns null when no row matches and reads at most one row. Id is parsed from the
		/// column's string form by ValueHelper.ToNullableInt. A NULL name or login column becomes
		/// an empty string, since DBNull.ToString() returns one.
		/// </summary>
		public static User FetchById(SqlCommand command, int id)
		{
			User user = null;

			var query = new System.Text.StringBuilder();
			query.Append("SELECT ");
			query.Append("    Id, FirstName, LastName, Login ");
			query.Append("FROM ");
			query.Append("    CourseRegistrationUsers ");
			query.Append("WHERE ");
			query.Append("    Id = @id ");
			command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;
			command.CommandText = query.ToString();

			using (var reader = command.ExecuteReader())
			{
				if (reader.Read())
				{
					user = new User();
					user.Id = ValueHelper.ToNullableInt(reader["Id"].ToString());
					user.FirstName = reader["FirstName"].ToString();
					user.LastName = reader["LastName"].ToString();
					user.Login = reader["Login"].ToString();
				}
			}

			return user;
		}

		/// <summary>
		/// Same mapping as FetchById but keyed on Login, sent as an NVarChar(100) parameter;
		/// returns null when nothing matches.
		/// </summary>
		public static User FetchByLogin(SqlCommand command, string login)
		{
			User user = null;

			var query = new System.Text.StringBuilder();
			query.Append("SELECT ");
			query.Append("    Id, FirstName, LastName, Login ");
			query.Append("FROM ");
			query.Append("    CourseRegistrationUsers ");
			query.Append("WHERE ");
			query.Append("    Login = @login ");
			command.Parameters.Add("@login", System.Data.SqlDbType.NVarChar, 100).Value = login;
			command.CommandText = query.ToString();

			using (var reader = command.ExecuteReader())
			{
				if (reader.Read())
				{
					user = new User();
					user.Id = ValueHelper.ToNullableInt(reader["Id"].ToString());
					user.FirstName = reader["FirstName"].ToString();
					user.LastName = reader["LastName"].ToString();
					user.Login = reader["Login"].ToString();
				}
			}

			return user;
		}

		/// <summary>
		/// Returns every row sorted by LastName then FirstName, or an empty list when the table has
		/// no rows.
		/// </summary>
		public static List<User> FetchAll(SqlCommand command)
		{
			var userList = new List<User>();

			var query = new System.Text.StringBuilder();
			query.Append("SELECT ");
			query.Append("    Id, FirstName, LastName, Login ");
			query.Append("FROM ");
			query.Append("    CourseRegistrationUsers ");
			query.Append("ORDER BY ");
			query.Append("    LastName, FirstName ");
			command.CommandText = query.ToString();

			using (var reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					User u = new User();
					u.Id = ValueHelper.ToNullableInt(reader["Id"].ToString());
					u.FirstName = reader["FirstName"].ToString();
					u.LastName = reader["LastName"].ToString();
					u.Login = reader["Login"].ToString();
					userList.Add(u);
				}
			}

			return userList;
		}

		/// <summary>
		/// An Id of 5 takes the UPDATE branch, while an Id of null, 0 or -1 takes the INSERT
		/// branch. Both batches end in a SELECT whose single value becomes Id. After an update that
		/// matched no row, Id therefore keeps its old value.
		/// </summary>
		public void Save(SqlCommand command)
		{
			var query = new System.Text.StringBuilder();
			if (Id.HasValue && Id.Value > 0)
			{
				// update
				query.Append("UPDATE CourseRegistrationUsers SET ");
				query.Append("    FirstName = @firstName, LastName = @lastName, Login = @login ");
				query.Append("WHERE ");
				query.Append("    Id = @id ");
				query.Append("SELECT @id ");
			}
			else
			{
				// insert
				query.Append("INSERT INTO ");
				query.Append("    CourseRegistrationUsers (FirstName, LastName, Login) ");
				query.Append("VALUES ");
				query.Append("    (@firstName, @lastName, @login)");
				query.Append("SELECT SCOPE_IDENTITY() ");
			}
			command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = ValueHelper.ToDbInt(Id);
			command.Parameters.Add("@firstName", System.Data.SqlDbType.NVarChar, 100).Value = ValueHelper.ToDbString(FirstName);
			command.Parameters.Add("@lastName", System.Data.SqlDbType.NVarChar, 100).Value = ValueHelper.ToDbString(LastName);
			command.Parameters.Add("@login", System.Data.SqlDbType.NVarChar, 100).Value = ValueHelper.ToDbString(Login);
			command.CommandText = query.ToString();
			// After an insert, SCOPE_IDENTITY comes back as a decimal, which Convert.ToInt32 turns
			// into an int.
			Id = Convert.ToInt32(command.ExecuteScalar());
		}

		/// <summary>
		/// Removes the row whose Id matches. An id with no row affects nothing and raises no error,
		/// and the object's Id is left as it was.
		/// </summary>
		public void Delete(SqlCommand command)
		{
			var query = new System.Text.StringBuilder();
			query.Append("DELETE FROM ");
			query.Append("    CourseRegistrationUsers ");
			query.Append("WHERE ");
			query.Append("    Id = @id ");
			command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = ValueHelper.ToDbInt(Id);
			command.CommandText = query.ToString();
			command.ExecuteNonQuery();
		}
	}
}
