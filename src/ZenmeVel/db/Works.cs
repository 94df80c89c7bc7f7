/*
 * Maps one work of a contest onto bindable properties and carries the database, file and vote
 * operations around it. get(workId) fills the instance from Works joined with WorksInSections and
 * loads its Author; most other members read the instance fields it sets, so it must run first.
 * downloadWork fetches the image into a per-contest, per-section folder, makes three JPEG
 * thumbnails and records the download flag, and the check methods reconcile that flag with the
 * files on disk. Vote writes go through Votes, while counts, vote strings, sums and prizes query
 * SQLite directly, each on its own connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using System.Net;
using System.IO;
using System.Windows;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Controls;
using System.Drawing.Imaging;
using System.Globalization;

namespace ZenmeVel.db
{
    public class Works : DBImporter
    {
        private long contestId;
        private long sectionId;
        private long workId;
        private long autorId;
        private String title;
        private long media;
        private long selected;
        private long hd;
        private String url;
        private long imageDownloaded;
        private double score;
        private long insertionTime;
        private Author author;

        /// <summary>
        /// Starts at -1, the PREMIO_NO_PREMIO marker, so a work not yet loaded reports no prize.
        /// </summary>
        private long prizeIdReceived = -1;

        private String campo_adicional_1;
        private String campo_adicional_2;
        private String campo_adicional_3;
        public long ContestId
        {
            get
            {
                return contestId;
            }
            set
            {
                contestId = value; OnPropertyChanged("ContestId");
            }
        }
        public long SectionId
        {
            get
            {
                return sectionId;
            }
            set
            {
                sectionId = value;
                OnPropertyChanged("SectionId");
            }
        }
        public long WorkId
        {
            get
            {
                return workId;
            }
            set
            {
                workId = value;
                OnPropertyChanged("WorkId");
            }
        }
        public long AutorId
        {
            get
            {
                return autorId;
            }
            set
            {
                autorId = value;
                OnPropertyChanged("AutorId");
            }
        }
        public String Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }
        public long Media
        {
            get
            {
                return media;
            }
            set
            {
                media = value;
                OnPropertyChanged("Media");
            }
        }
        public long Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
                OnPropertyChanged("Selected");
            }
        }
        public long Hd
        {
            get
            {
                return hd;
            }
            set
            {
                hd = value;
                OnPropertyChanged("Hd");
            }
        }
        public String Url
        {
            get
            {
                return url;
            }
            set
            {
                url = value;
                OnPropertyChanged("Url");
            }
        }
        /// <summary>
        /// Unlike most setters here it raises no PropertyChanged, and neither do the three
        /// Campo_adicional properties.
        /// </summary>
        public long ImageDownloaded
        {
            get
            {
                return imageDownloaded;
            }
            set
            {
                imageDownloaded = value;
            }
        }
        public double Score
        {
            get
            {
                return score;
            }
            set
            {
                score = value;
                OnPropertyChanged("Score");
            }
        }
        public long PrizeIdReceived
        {
            get
            {
                return prizeIdReceived;
            }
            set
            {
                prizeIdReceived = value; OnPropertyChanged("PrizeIdReceived");
            }
        }
        public long InsertionTime
        {
            get
            {
                return insertionTime;
            }
            set
            {
                insertionTime = value; OnPropertyChanged("InsertionTime");
            }
        }

        public Author Author
        {
            get
            {
                return author;
            }
            set
            {
                author = value;
                OnPropertyChanged("Author");
            }
        }

        public string Campo_adicional_1
        {
            get
            {
                return campo_adicional_1;
            }

            set
            {
                campo_adicional_1 = value;
            }
        }

        public string Campo_adicional_2
        {
            get
            {
                return campo_adicional_2;
            }

            set
            {
                campo_adicional_2 = value;
            }
        }
        public string Campo_adicional_3
        {
            get
            {
                return campo_adicional_3;
            }

            set
            {
                campo_adicional_3 = value;
            }
        }

        
        /// <summary>
        /// Writes only the Works table's own columns; the contest and section link lives in
        /// WorksInSections, and imageDownloaded, score and prizeId are not part of this insert.
        /// </summary>
        public void insert()
        {
            using (SQLiteConnection connection = new SQLiteConnection(control.ControlCenter.dbConnectionString))
            {
                connection.Open();
                SQLiteCommand command = new SQLiteCommand
                {
                    Connection = connection,
                    CommandText = "Insert into Works " +
                                    "(workId, idAutor, title, media, selected, hd, url, insertionTime, campo_adicional_1, campo_adicional_2, campo_adicional_3 " + ")" +
                                  " values (@WorkId, @AutorId, @Title, @Media, @Selected, @Hd, @Url, @InsertionTime, @Campo_adicional_1, @Campo_adicional_2, @Campo_adicional_3" + ")"
                };
                command.Parameters.AddWithValue("@WorkId", WorkId);
                command.Parameters.AddWithValue("@AutorId", AutorId);
                command.Parameters.AddWithValue("@Title", Title);
                command.Parameters.AddWithValue("@Media", Media);
                command.Parameters.AddWithValue("@Selected", Selected);
                command.Parameters.AddWithValue("@Hd", Hd);
                command.Parameters.AddWithValue("@Url", Url);
                command.Parameters.AddWithValue("@InsertionTime", InsertionTime);
                command.Parameters.AddWithValue("@Campo_adicional_1", Campo_adicional_1);
                command.Parameters.AddWithValue("@Campo_adicional_2", Campo_adicional_2);
                command.Parameters.AddWithValue("@Campo_adicional_3", Campo_adicional_3);
                command.ExecuteNonQuery();
                connection.Close();
            }
        }

        /// <summary>
        /// Loads the work through its WorksInSections link, so a work with no link row loads
        /// nothing and leaves every property unchanged; if several link rows exist, only the first
        /// row read is used.
        /// </summary>
        public void get(long workId)
        {
            String selectionQuery =
                "Select ws.contestId, ws.sectionId , w.workId, w.idAutor, w.title, w.media, w.selected, w.hd, w.url, w.imageDownloaded, w.score, w.prizeId, w.insertionTime,  w.campo_adicional_1, w.campo_adicional_2, w.campo_adicional_3 " +
                " From Works w, WorksInSections ws " +
                " Where w.workId = ws.workId " +
                "        and w.workId=" + workId.ToString();
            SQLiteConnection connection = null;
            SQLiteDataReader datareader = null;
            try
            {
                connection = new SQLiteConnection(control.ControlCenter.dbConnectionString);
                connection.Open();
                SQLiteCommand command = new SQLiteCommand(selectionQuery, connection);
                datareader = command.ExecuteReader();
                if (datareader.Read())
                {
                   
                    // Each column is cast straight to its .NET type, so every selected column must
                    // hold a non-null value of that type; a NULL arrives as DBNull and the cast
                    // throws.
                    ContestId = (long)datareader["contestId"];
                    SectionId = (long)datareader["sectionId"];
                    WorkId = (long)datareader["workId"];
                    AutorId = (long)datareader["idAutor"];
                    Title = (string)datareader["title"];
                    Media = (long)datareader["media"];
                    Selected = (long)datareader["selected"];
                    Hd = (long)datareader["hd"];
                    Url = (string)datareader["url"];
                    ImageDownloaded = (long)datareader["imageDownloaded"];
                    Score = (double)datareader["score"];
                    PrizeIdReceived = (long)datareader["prizeId"];
                    InsertionTime = (long)datareader["insertionTime"];
                    Campo_adicional_1 = (string)datareader["campo_adicional_1"];
                    Campo_adicional_2 = (string)datareader["campo_adicional_2"];
                    Campo_adicional_3 = (string)datareader["campo_adicional_3"];
                    // The author is fetched with a separate lookup by AutorId each time a work is
                    // loaded.
                    Author = new Author();
                    Author.getAuthorInformation(AutorId);
                }
            }
            finally
            {
                if (datareader != null)
                    datareader.Close();
                if (connection != null)
                    connection.Close();
            }
        }

        /// <summary>
        /// Returns the contest of the work's first WorksInSections row; the workId must have such a
        /// row, because a missing one makes ExecuteScalar return null, and unboxing null to long
        /// throws.
        /// </summary>
        public long getContestID(long workId)
        {
            long contestId = -1;
            String selectionQuery =
                "Select contestId From WorksInSections Where workId=" + workId.ToString();
            SQLiteConnection connection = null;
            try
            {
                connection = new SQLiteConnection(control.ControlCenter.dbConnectionString);
                connection.Open();
                SQLiteCommand command = new SQLiteCommand(selectionQuery, connection);
                contestId = (long)command.ExecuteScalar();
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
            return contestId;
        }
        /// <summary>
        /// Same lookup as getContestID but for the section, with the same requirement that a link
        /// row exists.
        /// </summary>
        public long getSectionId(long workId)
        {
            long sectionId = -1;
            String selectionQuery =
                "Select sectionId From WorksInSections Where workId=" + workId.ToString();
            SQLiteConnection connection = null;
            try
            {
                connection = new SQLiteConnection(control.ControlCenter.dbConnectionString);
                connection.Open();
                SQLiteCommand command = new SQLiteCommand(selectionQuery, connection);
                sectionId = (long)command.ExecuteScalar();
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
            return sectionId;
        }
        /// <summary>
        /// Builds imagesDirectory\contest\section\ with a trailing backslash; for example,
        /// imagesDirectory C:\img with contest 3 and section 7 gives C:\img\3\7\.
        /// </summary>
        public String getImageDirectory(long contestId, long sectionId)
        {
            return control.ControlCenter.imagesDirectory + "\\" + contestId.ToString()
                   + "\\" + sectionId.ToString() + "\\";
        }

        /// <summary>
        /// Appends workId.jpg to the image directory, for example C:\img\3\7\42.jpg.
        /// </summary>
        public String getImageFileName(long contestId, long sectionId, long workId)
        {
            return getImageDirectory(contestId, sectionId) + workId.ToString() + ".jpg";
        }

        /// <summary>
        /// Uses the loaded fields, so it only gives the right path after get.
        /// </summary>
        public String getImageFileName()
        {
            return getImageDirectory(contestId, sectionId) + workId.ToString() + ".jpg";
        }

        /// <summary>
        /// Writes 1 or 0 into imageDownloaded for the given work through the inherited query
        /// helper.
        /// </summary>
        public void markAsDownloaded(long workId, bool downloaded)
        {
            String q = "Update Works set imageDownloaded=" + (downloaded ? 1 : 0).ToString() + " where workId= " + workId.ToString();
            query(q);
        }

        /// <summary>
        /// Order matters here. get(workId) loads Url and the contest, section and work fields that
        /// createThumbnail reads from the instance. The target folder is created before the
        /// download, and the thumbnails and downloaded flag follow only a successful download,
        /// since a failure is logged and rethrown.
        /// </summary>
        public void downloadWork(long workId, int port)
        {
            long contestId = getContestID(workId);
            long sectionId = getSectionId(workId);
            String directory = getImageDirectory(contestId, sectionId);

            String url = null;
            get(workId);
            url = includePortInformation(Url, port);
                         
            Directory.CreateDirectory(directory);
            using (WebClient wc = new WebClient())
            {
                control.CLog.info_log("Downloading " + url);
                try
                {
                    wc.DownloadFile(url, getImageFileName(contestId, sectionId, workId));
                }
                catch (Exception e)
                {
                    control.CLog.error_log("Error while downloading " + url + " - Error: " + e.Message);
                    throw;
                }
            }
            createThumbnail();
            markAsDownloaded(workId, true);
        }

        /// <summary>
        /// UriBuilder parses the URL and overrides only its port; a string it cannot parse makes
        /// the UriBuilder constructor throw.
        /// </summary>
        private String includePortInformation(String urlWithoutPort, int port)
        {
            UriBuilder ub = new UriBuilder(urlWithoutPort);
            ub.Port = port;
            return ub.ToString();
        }

        /// <summary>
        /// Makes three sizes from the downloaded image, all in the thb folder: a 128-pixel one with
        /// no suffix, an 800-pixel one suffixed _1 and a 1200-pixel one suffixed _2.
        /// </summary>
        private void createThumbnail()
        {
            create_thumbnail_detailed(
                control.ControlConfiguration.THUMBNAIL_WIDTH,
                control.ControlConfiguration.THUMBNAIL_HEIGHT,
                "");
            create_thumbnail_detailed(
                control.Constants.THUMBNAIL_1_WIDTH,
                control.Constants.THUMBNAIL_1_HEIGHT,
                control.Constants.THUMBNAIL_1_EXTENSION);
            create_thumbnail_detailed(
                control.Constants.THUMBNAIL_2_WIDTH,
                control.Constants.THUMBNAIL_2_HEIGHT,
                control.Constants.THUMBNAIL_2_EXTENSION);


        }

        /// <summary>
        /// Scales the original so its longer side equals the target and the other side keeps the
        /// aspect ratio, truncated to an integer: 4000x3000 at 800 gives 800x600, and 3000x4000 at
        /// 1200 gives 900x1200. A square image takes the width branch. Smaller originals are
        /// enlarged the same way, so 640x480 at 1200 gives 1200x900.
        /// </summary>
        private void create_thumbnail_detailed(int width_thumbnail, int height_thumbnail, String thumbnail_extension)
        {
            String fileName = getImageFileName(contestId, sectionId, workId);
            String thumbnailFileName = getThumbnailFileName(contestId, sectionId, workId, thumbnail_extension);
            control.CLog.info_log("Creating thumbnail: "
                        + fileName + " -> " + thumbnailFileName);

            try
            {
                // Creates the thb folder, which is the part of the thumbnail path before its last
                // backslash, before anything is written there.
                Directory.CreateDirectory(thumbnailFileName.Substring(0, thumbnailFileName.LastIndexOf('\\')));
                int newWidth, newHeight;
                // The using blocks release the source image, bitmap and graphics, so the original
                // file is not left locked once the thumbnail is saved.
                using (System.Drawing.Image imgPhotoOriginal = System.Drawing.Image.FromFile(getImageFileName(contestId, sectionId, workId)))
                {
                    if (imgPhotoOriginal.Width >= imgPhotoOriginal.Height)
                    {
                        newWidth = width_thumbnail;
                        newHeight = (int)((((float)imgPhotoOriginal.Height) / ((float)imgPhotoOriginal.Width)) * newWidth);
                    }
                    else
                    {
                        newHeight = height_thumbnail;
                        newWidth = (int)((((float)imgPhotoOriginal.Width) / ((float)imgPhotoOriginal.Height)) * newHeight);
                    }
                    using (Bitmap imgOutput = new Bitmap(newWidth, newHeight))
                    using (System.Drawing.Graphics graphic = System.Drawing.Graphics.FromImage(imgOutput))
                    {
                        // Anti-aliasing, bicubic interpolation and high-quality pixel offset
                        // favour output quality over speed when resizing.
                        graphic.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        graphic.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                        graphic.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                        graphic.DrawImage(imgPhotoOriginal, new Rectangle(0, 0, newWidth, newHeight));
                        imgOutput.Save(thumbnailFileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are shown to the user and then rethrown, so downloadWork stops before
                // marking the work as downloaded.
                MessageBox.Show("Error: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// The thumbnail path is the image directory followed by thb\, the workId, the suffix and
        /// .jpg; for example, workId 42 with suffix _1 under C:\img\3\7\ ends in thb\42_1.jpg. The
        /// empty default suffix names the 128-pixel thumbnail.
        /// </summary>
        public String getThumbnailFileName(long contestId, long sectionId, long workId, String thumbnail_extension = "")
        {
            return String.Format("{0}\\thb\\{1}{2}.jpg", getImageDirectory(contestId, sectionId), workId.ToString(), thumbnail_extension);

        }
        public String getThumbnailFileName(String thumbnail_extension = "")
        {
            return getThumbnailFileName(contestId, sectionId, workId, thumbnail_extension);
        }


        /// <summary>
        /// Treats the file on disk as the truth: the result says whether the image file exists. The
        /// imageDownloaded flag loaded by get is rewritten only when it disagrees, to 1 for an
        /// existing file or to 0 for a missing one.
        /// </summary>
        public bool checkIfIsImageDownloaded(long workId)
        {
            bool isDownloaded = false;
            get(workId);

            if (System.IO.File.Exists(getImageFileName(getContestID(workId), getSectionId(workId), workId)))
            {
                isDownloaded = true;
                if (ImageDownloaded == 0)
                {
                    markAsDownloaded(workId, true);
                }
            }
            else
            {
                isDownloaded = false;
                if (ImageDownloaded == 1)
                {
                    markAsDownloaded(workId, false);
                }
            }
            return isDownloaded;
        }


        /// <summary>
        /// Reports whether the 128-pixel thumbnail exists. Writing imageDownloaded needs
        /// markInDatabase, and markOnlyIfItIsNotDownloaded picks the direction: false lets an
        /// existing thumbnail turn a 0 flag into 1, and true lets a missing thumbnail turn a 1 flag
        /// into 0. Every other combination leaves the flag alone.
        /// </summary>
        public bool checkIfIsThumbnailDownloaded(long workId, bool markInDatabase, bool markOnlyIfItIsNotDownloaded)
        {
            bool isDownloaded = false;
            get(workId);

            if (System.IO.File.Exists(getThumbnailFileName(getContestID(workId), getSectionId(workId), workId, "")))
            {
                isDownloaded = true;
                if (markInDatabase && (markOnlyIfItIsNotDownloaded == false) && (ImageDownloaded == 0))
                {
                    markAsDownloaded(workId, true);
                }
            }
            else
            {
                isDownloaded = false;
                if (markInDatabase && markOnlyIfItIsNotDownloaded && (ImageDownloaded == 1))
                {
                    markAsDownloaded(workId, false);
                }
            }
            return isDownloaded;
        }

        /// <summary>
        /// Counts the Votes rows stored for this work under any jury member; SQLite returns the
        /// count as a long, which is narrowed here to int.
        /// </summary>
        public int countVotesSubmitted()
        {
            String qCountVotesSubmitted =
                "select count(*) from Votes where WorkId= " + WorkId.ToString();

            SQLiteConnection connection = null;
            int votesSubmitted;
            try
            {
                connection = new SQLiteConnection(control.ControlCenter.dbConnectionString);
                connection.Open();
                SQLiteCommand command = new SQLiteCommand(qCountVotesSubmitted, connection);
                votesSubmitted = (int)(long)command.ExecuteScalar();
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
            return votesSubmitted;
        }

        /// <summary>
        /// True only when the vote count equals the number of jury members exactly; fewer or more
        /// votes both give false.
        /// </summary>
        public bool isVoted(int quantityOfJuryMembers)
        {
            bool returnValue = false;
            if (countVotesSubmitted() == quantityOfJuryMembers)
                returnValue = true;
            return returnValue;
        }

        /// <summary>
        /// Returns an empty string when the work has no votes. Otherwise it joins the votes with
        /// '-', as in "7-8.5-6", or gives "*-*-*" when votes_are_secret is set. If hideUncompleted
        /// is set and the count differs from quantityOfJuryMembers, the whole result becomes "NOT
        /// SET".
        /// </summary>
        public String toStringVotes(int quantityOfJuryMembers, bool hideUncompleted, bool votes_are_secret = false)
        {
            String qCountVotesSubmitted =
                "select count(*) from Votes where WorkId= " + WorkId.ToString();

            SQLiteConnection connection = null;
            long votesSubmitted;
            String returnValue = "";
            try
            {
                connection = new SQLiteConnection(control.ControlCenter.dbConnectionString);
                connection.Open();
                SQLiteCommand command = new SQLiteCommand(qCountVotesSubmitted, connection);
                votesSubmitted = (long)command.ExecuteScalar();
                if (votesSubmitted > 0)
                {
                    // Ordering by juryMemberId fixes the order of the values in the string, lowest
                    // member id first.
                    String qReturnVotes = "select vote from Votes where WorkId= " + WorkId.ToString() + " order by juryMemberId";
                    SQLiteDataReader datareader = new SQLiteCommand(qReturnVotes, connection).ExecuteReader();
                    while (datareader.Read())
                    {
                        if (returnValue != "")
                        {
                            returnValue += control.Constants.SEPARADOR_ENTRE_VOTOS;
                        }
                        // Each vote must come back as a double to pass this cast; InvariantCulture
                        // keeps a dot as the decimal separator, so 8.5 never prints as 8,5.
                        returnValue += votes_are_secret ? control.Constants.CHAR_TO_HIDE_VOTES : ((double)datareader["vote"]).ToString(CultureInfo.InvariantCulture);
                    }

                    // The completeness test runs after the string is built, so an incomplete set
                    // is replaced whole by the placeholder instead of being shown partly.
                    if (hideUncompleted && votesSubmitted != quantityOfJuryMembers)
                    {
                        returnValue = control.Constants.MESSAGE_VOTES_NOT_SET_OR_NOT_VALID;
                    }
                }
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }

            }
            return returnValue;
        }
        /// <summary>
        /// Vote changes go through Votes keyed by this work's id, so WorkId must be set first.
        /// </summary>
        public void removeVote(long _juryMemberId)
        {
            ZenmeVel.db.Votes v = new ZenmeVel.db.Votes();
            v.removeVote(_juryMemberId, this.WorkId);
        }

        /// <summary>
        /// Passes this work's ContestId and SectionId along with the vote, so the work must have
        /// been loaded with get before voting.
        /// </summary>
        public void insertOrUpdateVote(long _juryMemberId, double _vote)
        {
            ZenmeVel.db.Votes v = new ZenmeVel.db.Votes();
            v.insertOrUpdate(this.ContestId, this.SectionId, this.WorkId, _juryMemberId, _vote, true);
        }
        public double getVote(long _juryMemberId)
        {
            ZenmeVel.db.Votes v = new ZenmeVel.db.Votes();
            return v.getVote(_juryMemberId, this.WorkId);
        }

        public double getScore_SumOfVotes()
        {
            String q = String.Format("select sum(vote) from Votes where workid = {0} and contestId={1} group by workid",
                this.WorkId,
                this.ContestId);
            SQLiteConnection connection = null;
            try
            {
                connection = new SQLiteConnection(control.ControlCenter.dbConnectionString);
                connection.Open();
                SQLiteCommand command = new SQLiteCommand(q, connection);
                return Convert.ToDouble(command.ExecuteScalar());
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Refreshes Score, along with every other property, by reloading the work from the
        /// database with its current WorkId.
        /// </summary>
        internal void updateScore()
        {
            get(WorkId);
        }

        /// <summary>
        /// Sets the work's prizeId to the given prize's id, or to PREMIO_NO_PREMIO (-1) when pz is
        /// null. Only the database changes; PrizeIdReceived keeps its old value until get runs
        /// again.
        /// </summary>
        public void assignPrize(Prize pz)
        {
            String q = null;
            if (pz != null)
            {
                q = "update works set prizeId=" + pz.PrizeId.ToString() + " Where WorkId=" + WorkId.ToString();
            }
            else
            {
                q = String.Format("update works set prizeId={0} Where WorkId={1}", control.Constants.PREMIO_NO_PREMIO, this.WorkId);
            }
            query(q);
        }
        /// <summary>
        /// Clears the prize by writing PREMIO_NO_PREMIO (-1) into this work's prizeId.
        /// </summary>
        public void removePrize(Prize pz)
        {
            String q = null;
            q = String.Format("update works set prizeId={0} Where WorkId={1}", control.Constants.PREMIO_NO_PREMIO, this.WorkId);
            query(q);
        }

        /// <summary>
        /// Returns at most one prize, since a work stores a single prizeId, and a work without a
        /// prize always gives an empty list. The default type_of_prize of -1 accepts any prize;
        /// otherwise the prize's Type must match. For example, asking for PREMIO_TIPO_COLECCION (1)
        /// on a work holding an individual prize (2) returns an empty list.
        /// </summary>
        public List<Prize> get_list_of_prizes(int type_of_prize = control.Constants.PREMIO_NO_PREMIO)
        {
            List<Prize> lps = new List<Prize>();

            if (this.PrizeIdReceived != control.Constants.PREMIO_NO_PREMIO)
            {
                Prize p = new Prize(PrizeIdReceived);
                if (type_of_prize == control.Constants.PREMIO_NO_PREMIO)
                {
                    lps.Add(p);
                }
                else if (type_of_prize == p.Type)
                {
                    lps.Add(p);
                }
            }
            return lps;
        }

        /// <summary>
        /// Selects the section's works whose prizeId is 0 or more, meaning not the -1 marker. Each
        /// one is loaded in full with its own get call and author lookup while the id reader is
        /// still open.
        /// </summary>
        public static List<Works> getWorksWithPrizesInSection(long _sectionId)
        {
            List<Works> lwr = new List<Works>();
            SQLiteConnection connection = null;
            String selectionQuery =
              "select w.workId " +
              " from Works w, WorksInSections ws " +
              " where w.prizeId >= 0 " +
              "   and ws.workId = w.workId " +
              "   and ws.sectionId = " + _sectionId.ToString();

            try
            {
                connection = new SQLiteConnection(control.ControlCenter.dbConnectionString);
                connection.Open();
                SQLiteDataReader datareader =
                    new SQLiteCommand(selectionQuery, connection).ExecuteReader();

                while (datareader.Read())
                {
                    Works w = new Works();
                    w.get((long)datareader["workId"]);
                    lwr.Add(w);
                }
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
            return lwr;
        }

        /// <summary>
        /// Lists the section's works by this work's AutorId, which must be loaded first; the work
        /// itself is included when it belongs to the section. With haveToBeNonPrized set, only
        /// works with a negative prizeId are kept.
        /// </summary>
        public List<Works> getWorksOfTheSameAuthor(long _sectionId, bool haveToBeNonPrized)
        {
            List<Works> lwr = new List<Works>();
            SQLiteConnection connection = null;
            String selectionQuery =
              " select w.workId " +
              " from Works w, WorksInSections ws " +
              " where " + (haveToBeNonPrized ? " w.prizeId < 0 and " : "") +
              "    ws.workId = w.workId " +                   
              "     and ws.sectionId = " + _sectionId.ToString() +
              "    and w.idAutor = " + this.AutorId.ToString();

            try
            {
                connection = new SQLiteConnection(control.ControlCenter.dbConnectionString);
                connection.Open();
                SQLiteDataReader datareader =
                    new SQLiteCommand(selectionQuery, connection).ExecuteReader();

                while (datareader.Read())
                {
                    Works w = new Works();
                    w.get((long)datareader["workId"]);
                    lwr.Add(w);
                }
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
            return lwr;
        }

        /// <summary>
        /// Hands the ControlCenter and this work's AutorId to
        /// Author.downloadAndSaveAuthorInformation, so AutorId must be loaded first.
        /// </summary>
        public void downloadAuthor(control.ControlCenter cc)
        {
            ZenmeVel.db.Author a = new ZenmeVel.db.Author();
            a.downloadAndSaveAuthorInformation(cc, this.AutorId);

        }
    }
}
