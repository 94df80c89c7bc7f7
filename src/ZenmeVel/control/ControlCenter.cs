/*
 * Coordinates the voting client: it logs in to the configured server, keeps the session token,
 * downloads contests, sections, works, votes, jury, prizes and cutting scores into the local
 * database, and opens the WPF windows for review and voting. Every download builds a Server
 * connector, copies the service point and port from the configuration into it and passes the
 * stored session; in most methods an empty session raises ExceptionInvalidSession. The expected
 * order is login, then getAvailableContests, then selectAvailableContest, which sets ContestId,
 * and then the section, work and vote downloads, because vote storage reads ContestId from this
 * object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.ComponentModel;



using ZenmeVel.db;
using ZenmeVel.comm.structures;
using ZenmeVel.windows;
using ZenmeVel.comm;
using ZenmeVel.Exceptions;

namespace ZenmeVel.control
{
    /// <summary>
    /// Holds per-login state: the session token, the selected contest id and the configuration.
    /// Every window opened here is constructed with this instance.
    /// </summary>
    public class ControlCenter
    {
        // Constantes para tipos de premios. No puede haber 0. Son como ENUMS
        public const long PRIZE_TYPE_TO_COLLECTION = 1;
        public const long PRIZE_TYPE_TO_WORK = 2;

        // Número de imágnes que se mostrarían en las imágenes de las mejores 50 o mejores 100
        public const long NUMBER_OF_50_BEST_QUALIFIED_IMAGES_TO_SHOW = 50;
        public const long NUMBER_OF_BEST_QUALIFIED_IMAGES_TO_SHOW = 100;

        public const int SLIDESHOW_SECONDS = 3;

        /// <summary>
        /// Votes per upload block; Synchronizer.countSynchronizationBlocks divides by this value
        /// and rounds up.
        /// </summary>
        public const int VOTES_SYNC_BLOCK_SIZE = 100;

        /// <summary>
        /// The path is relative, so the database file is resolved against the process working
        /// directory, under db\localDC.db.
        /// </summary>
        public static string dbConnectionString = " Data Source= .\\db\\localDC.db; Version = 3 ";
        public static string imagesDirectory = "images";

        /// <summary>
        /// Set by selectAvailableContest. downloadVotesInSection, isContestToVoteByCollections and
        /// the window constructors read it, so it must be set before any of them runs.
        /// </summary>
        private long contestId;

        /// <summary>
        /// An empty string means not logged in. Only login assigns it: the server's token on
        /// STATUS_OK, or back to empty otherwise.
        /// </summary>
        private string session = "";

        /// <summary>
        /// These window references let closeWindows close whichever window is open before a new one
        /// is shown.
        /// </summary>
        private ContestReview contestReviewWindow;

        private SelectSectionForVote selectSectionForVoteWindow;

        private VoteWindow voteWindow;

        MainWindow mainWindow;

        // Configuración del sistema
        ControlConfiguration _systemConfiguration;

        

        public long ContestId
        {
            set { this.contestId = value; }
            get { return this.contestId; }
        }

        public string Session
        {
            get { return this.session; }
        }

        public ControlConfiguration systemConfiguration
        {
            set { this._systemConfiguration = value; }
            get { return this._systemConfiguration; }

        }


        /// <summary>
        /// The configuration object is created here, so the connector getters find a non-null
        /// configuration from the first call.
        /// </summary>
        public ControlCenter(MainWindow mainwnd)
        {
            systemConfiguration = new ControlConfiguration();
            

            mainWindow = mainwnd;

        }

        /// <summary>
        /// Returns null only when the configuration has been set to null through the property.
        /// Every connector built in ControlCenter and Synchronizer takes its server name from here.
        /// </summary>
        public string getServicePoint()
        {
            string ret = null;
            if (systemConfiguration != null)
            {
                ret = systemConfiguration.ServicePoint;
            }

            return ret;
        }

        /// <summary>
        /// Returns -1 when there is no configuration; otherwise the configured value is narrowed to
        /// int by a cast.
        /// </summary>
        public int getServicePointPort()
        {
            int ret = -1;
            if (systemConfiguration != null)
            {
                ret = (int)systemConfiguration.ServicePointPort;
            }

            return ret;
        }

        /// <summary>
        /// Returns the session token or throws. The token is stored first, and the connector's
        /// network status then decides the outcome. If the status is OK but the token is empty, the
        /// credentials were refused and ExceptionLoginIncorrect is thrown. Any other status raises
        /// ExceptionInternetAccess, so this.session can still hold a token after that exception.
        /// </summary>
        public string login(string user, string password)
        {
            ServerLogin sl = new ServerLogin();

            sl.serverName = getServicePoint();
            sl.serverPort = getServicePointPort();

            ResponseLoginEntity rle = sl.login(user, password);

            // A null reply or any status other than STATUS_OK clears the session, which makes most
            // later downloads throw ExceptionInvalidSession.
            if ((rle != null ) && (rle.status == ResponseStatus.STATUS_OK))
            {
                this.session = rle.session;
            } 
            else
            {
                this.session = "";
            }
            
            switch (sl.networkStatus)
            {
                case NetworkStatus.OK:
                    if (session == "")
                    {
                        throw new ExceptionLoginIncorrect();
                    }
                    break;

                    
                case NetworkStatus.ERROR_ACCESSING_INTERNET:
                    throw new ExceptionInternetAccess();
                case NetworkStatus.ERROR_CONTACTING_SERVER:
                    throw new ExceptionInternetAccess();
                default:
                    throw new ExceptionInternetAccess();
            }

            
            
            return session;
        }

        /// <summary>
        /// Refreshes the list of contests in voting phase. The local available-contest data is
        /// wiped before inserting, so the table mirrors the last reply. A null reply leaves the
        /// table untouched and raises nothing, while a reply with no contest array leaves it empty.
        /// The integer flags esHD and votingCollections become true only when they equal 1, so a
        /// value of 2 or -1 reads as false.
        /// </summary>
        public void getAvailableContests()
        {
            if (this.session != "")
            {
                ServerGetAvailableContests rac = new comm.ServerGetAvailableContests();
                rac.serverName = getServicePoint();
                rac.serverPort = getServicePointPort();

                ResponseAvailableContests racr = rac.getContestInVotingPhase(this.session);

                if (racr != null)
                {
                    DBImporter DBI = new DBImporter();

                    DBI.cleanAvailableInformation();

                    if ( racr.contests != null )
                    {
                        // Insertamos todos los concursos
                        for (int k = 0; k < racr.contests.Length; k++)
                        {
                            DBI.insertAvailableContest(racr.contests[k].idContest,
                                                         racr.idUser,
                                                         racr.contests[k].name,
                                                         racr.contests[k].esHD == 1 ,
                                                         racr.contests[k].votingCollections == 1 ,
                                                         racr.contests[k].titulo_campo_adicional_1,
                                                         racr.contests[k].titulo_campo_adicional_2,
                                                         racr.contests[k].titulo_campo_adicional_3,
                                                         racr.contests[k].voting_scheme);

                           
                        }
                    }
                }
            }
            else
            {
                throw new ExceptionInvalidSession();
            }

        }

        /// <summary>
        /// Downloads the contest's sections and inserts each one as a local Sections row under the
        /// given contest id. A failed insert is logged and the loop continues. A null reply, or one
        /// without a sections array, does nothing and raises nothing.
        /// </summary>
        public void getContestSections(long idConcurso)
        {
            if (this.session != "")
            {
                ResponseContestSections sections;
                ServerGetContestSections sgs = new ServerGetContestSections();
                sgs.serverName = getServicePoint();
                sgs.serverPort = getServicePointPort();

                sections = sgs.getContestSections(this.session, idConcurso);

                // Todo fue bien, tenemos las secciones.
                if (sections != null)
                {
                    if (sections.sections != null )
                    {
                        for (int k = 0; k < sections.sections.Length; k++)
                        {
                            // Sección
                            CLog.info_log("idSection: " + sections.sections[k].idSection.ToString());
                            CLog.info_log("sectionName: "+ sections.sections[k].sectionName);
                            CLog.info_log("description: "+ sections.sections[k].description);
                            CLog.info_log("maxImagesPerAutor: "+ sections.sections[k].maxImagesPerAutor.ToString());
                            CLog.info_log("tipoMedia: "+ sections.sections[k].tipoMedia.ToString());

                            Sections sec = new Sections();
                            sec.SectionId = sections.sections[k].idSection;
                            sec.ContestId = idConcurso;
                            sec.SectionName = sections.sections[k].sectionName;
                            sec.Description = sections.sections[k].description;
                            sec.ImagesPerAutor = sections.sections[k].maxImagesPerAutor;
                            sec.AverageType = sections.sections[k].tipoMedia;

                            try
                            {
                                sec.insert();
                            }
                            catch (Exception ex)
                            {
                                CLog.error_log("Error insertando una sección: " + ex.Message);
                            }
                        }
                    }

                }

            }
            else
            {
                throw new ExceptionInvalidSession();
            }

        }

        /// <summary>
        /// Copies the chosen contest from the available data to the imported data, makes it the
        /// current ContestId, and then downloads its sections. The id has to be set here before any
        /// vote download, because votes are stored under ContestId.
        /// </summary>
        public void selectAvailableContest(long idConcurso)
        {
            DBImporter DBI = new DBImporter();
            DBI.transferAvailableToImportedContest(idConcurso, false);
            ContestId = idConcurso;

            getContestSections(idConcurso);

        }

        /// <summary>
        /// Función que nos indica si el concurso se corresponde con uno que se tiene que votar por colecciones o no.
        /// </summary>
        /// <returns>True si tiene que ser votado por colecciones o false en caso contrario</returns>
        public bool isContestToVoteByCollections()
        {
            // Reads the current ContestId from the local database, so the answer depends on
            // selectAvailableContest having stored that contest.
            Contest c = new Contest();
            c.get(ContestId);

            return c.VotingCollections;

            
        }

        /// <summary>
        /// Replaces one section's local work list with the server's. The section's rows are cleaned
        /// only when the reply holds a works array, so a reply without one keeps the old rows; a
        /// null reply raises ExceptionUnableToConnect. A single WorksInSection object is reused for
        /// every insert, with its three ids overwritten each time, and a failing insert is logged
        /// and skipped.
        /// </summary>
        public void downloadSectionInformation(Sections section)
        {
            CLog.info_log("Download info for section: " + section.SectionName);

            if (this.session != "")
            {
                ResponseWorksInSections worksInSection;
                ServerGetWorksInSections gwis = new comm.ServerGetWorksInSections();
                gwis.serverName = getServicePoint();
                gwis.serverPort = getServicePointPort();
                worksInSection = gwis.getWorksInSections(this.session, section.ContestId, section.SectionId);

                // Todo fue bien, tenemos las obras que están en esta sección
                if (worksInSection != null)
                {
                    if (worksInSection.works != null)
                    {
                        WorksInSection wis = new WorksInSection();

                        // Limpiamos todo lo que había sobre esta sección, ya que recibimos toda la sección completa
                        wis.cleanSection(section.SectionId);

                        // Insertamos todas las obras
                        for (int k = 0; k < worksInSection.works.Length; k++)
                        {
                            try
                            {
                                
                                wis.IdContest = worksInSection.works[k].idContest;
                                wis.IdSection = worksInSection.works[k].idSection;
                                wis.IdWork = worksInSection.works[k].idWork;
                                wis.insert();
                                
                            }
                            catch (Exception ex)
                            {
                                CLog.error_log("Error insertando una sección: " + ex.Message);
                            }

                        }
                    }
                }
                else
                {
                    throw new ExceptionUnableToConnect();
                }
            }
            else
            {
                throw new ExceptionInvalidSession();
            }
        }

        /// <summary>
        /// Calls downloadSectionInformation in list order. The first exception stops the loop, so
        /// earlier sections are already replaced and later ones are untouched.
        /// </summary>
        public void downloadSectionsInformation(List<Sections> sections)
        {
            

            for (int k = 0; k < sections.Count; k++)
            {
                downloadSectionInformation(sections[k]);
            }
        }

        /// <summary>
        /// Función para ajustar la url dependiendo de la configuración.
        /// Si el puerto es 80, nos conectamos por http y no ponemos el puerto. En caso contrario
        /// se mantiene la url original.
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private string adjust_url(string url)
        {
            Uri originalUri = new Uri(url);
            string newScheme = originalUri.Scheme;
            string newHost = originalUri.Host;
            int newPort = originalUri.Port;
            string newPath = originalUri.PathAndQuery;

            if (systemConfiguration.ServicePointPort == 80)
            {
                newScheme = "http";
                newPort = (int)systemConfiguration.ServicePointPort;
            }

            UriBuilder ub = new UriBuilder(newScheme, newHost, newPort, newPath);

            return ub.ToString();
        }

        /// <summary>
        /// Fetches one work and stores it locally, with its URL passed through adjust_url, then
        /// hands this instance to the work's author download. The work row is inserted before the
        /// author step runs. A reply whose work is null does nothing; a null reply raises
        /// ExceptionUnableToConnect.
        /// </summary>
        public void downloadWorkInformation(long workId)
            {
            if (this.session != "")
            {
                ResponseWorkInformation workInformation;
                ServerGetWorkInformation gwi = new comm.ServerGetWorkInformation();
                gwi.serverName = getServicePoint();
                gwi.serverPort = getServicePointPort(); 
                workInformation = gwi.getWorkInformation(this.session, workId);

                // Todo fue bien, tenemos la información de la obra
                if (workInformation != null)
                {
                    if (workInformation.work != null)
                    {
                        CLog.info_log("Work: " + workInformation.work.idWork.ToString()
                                        + " Title: " +workInformation.work.title
                                        + " Url: " + workInformation.work.url);

                        Works work = new Works();
                        work.WorkId = workInformation.work.idWork;
                        work.AutorId = workInformation.work.idAutor;
                        work.Title = workInformation.work.title;
                        work.Media = workInformation.work.media;
                        work.Selected = workInformation.work.selected;
                        work.Hd = workInformation.work.hd;
                        work.Url =  adjust_url(workInformation.work.url);
                        work.InsertionTime = workInformation.work.insertionTime;
                        work.Campo_adicional_1 = workInformation.work.campo_adicional_1;
                        work.Campo_adicional_2 = workInformation.work.campo_adicional_2;
                        work.Campo_adicional_3 = workInformation.work.campo_adicional_3;
                        work.insert();

                        // Ahora leemos información del autor
                        work.downloadAuthor(this);
                    }
                }
                else
                {
                    throw new ExceptionUnableToConnect();
                }
            }
            else
            {
                throw new ExceptionInvalidSession();
            }
        }

        /// <summary>
        /// Función para descargar los votos de determinada sección. 
        /// </summary>
        /// <param name="sectionId">Sección a descargar</param>
        /// <returns></returns>
        public void downloadVotesInSection(long sectionId, BackgroundWorker worker = null)
        {
            // Stores every vote of a section under the current ContestId, so
            // selectAvailableContest must have run first. The trailing false is passed unchanged
            // to insertOrUpdate. A vote that fails is logged and rethrown, which stops the loop
            // before scores are recalculated; scores are refreshed only after all votes are in.
            if (this.session != "")
            {
                ServerGetVotesInSections gvis = new ServerGetVotesInSections();
                gvis.serverName = getServicePoint();
                gvis.serverPort = getServicePointPort();

                ResponseVotesInSections votesInSection = gvis.getVotesInSections(this.session, sectionId);

                // Todo fue bien, tenemos las sección hemos obtenido las obras y sus votos
                if (votesInSection != null)
                {
                    if (votesInSection.votes != null)
                    {
                        CLog.info_log("Voting data received");

                        Votes vot = new Votes();
                        int vote_index = 0;

                        // Insertamos todas los votos
                        foreach (ResponseVotesInSectionsDetail vsd in votesInSection.votes)
                        {
                            try
                            {
                                vot.insertOrUpdate(ContestId, sectionId, vsd.workId, vsd.juryMemberId, vsd.vote,false);
                                if (worker != null)
                                {
                                    // The worker must have WorkerReportsProgress set, or
                                    // ReportProgress throws InvalidOperationException. The value
                                    // is a running count, not a percentage: the nth vote reports
                                    // n-1.
                                    worker.ReportProgress(vote_index++);
                                }

                            }
                            catch (Exception ex)
                            {
                                CLog.error_log("Error while loading existing votes - Error: " + ex.Message);
                                throw ex;
                            }
                        }

                        vot.updateScoreInWorksForSection(sectionId);
                    }
                }
                else
                {
                    throw new ExceptionUnableToConnect();
                }
            }
            else
            {
                throw new ExceptionInvalidSession();
            }
        
        }

        /// <summary>
        /// Función para preguntar al servidor si hay un corte de votación establecido para la sección en cuestión. Y en caso de haberlo actualizarlo en la BB.DD.
        /// </summary>
        /// <param name="_sectionId"></param>
        public void getSectionCuttingScore(long _sectionId)
        {
			// Fetches the section's cutting score and writes it into the stored section by loading
			// the row, replacing CutValue and calling updateCutValue. The score is logged with the
			// invariant culture, so the decimal separator is a dot whatever the machine locale.
			if (session != "")
			{
				ServerGetSectionCuttingScore scs = new ServerGetSectionCuttingScore();

				scs.serverName = getServicePoint();
				scs.serverPort = getServicePointPort();

				ResponseSectionCuttingScore cuttingScore = scs.getCuttingScore(session, _sectionId);

				if (cuttingScore != null)
				{
					
					double cutting_score = cuttingScore.cuttingScore;

					// Actualizar en el objeto Section el valor devuelto como corte


					Sections s = new Sections();
					
					CLog.info_log("Cutting score for section " + _sectionId.ToString() + ": " + cutting_score.ToString(CultureInfo.InvariantCulture));


					s.getSection (_sectionId);
					s.CutValue = cutting_score;
					s.updateCutValue();

				}
				else
				{
					throw new ExceptionUnableToConnect();
				}
			}
			else
			{
				throw new ExceptionInvalidSession();
			}
        }


        /// <summary>
        /// Returns an Author built from the server data without storing it, or null when the reply
        /// carries no author information. A null reply throws ExceptionUnableToConnect, and an
        /// empty session throws ExceptionInvalidSession.
        /// </summary>
        public Author downloadAuthorInformation(long authorId)
        {
            Author author = null;
            if (this.session != "")
            {
                ResponseGetAuthorData authorData;
                ServerGetAuthorInformation gai = new comm.ServerGetAuthorInformation();

                gai.serverName = getServicePoint();
                gai.serverPort = getServicePointPort();

                authorData = gai.getAuthorInformation(this.session, authorId);

                if (authorData != null)
                {
                    if (authorData.authorInformation != null)
                    {
                        CLog.info_log("Author information. Name: " + authorData.authorInformation.name +
                                        " Surname: " + authorData.authorInformation.surname);

                        author = new Author();
                        author.AuthorId = authorData.authorInformation.id;
                        author.Name = authorData.authorInformation.name;
                        author.Surname = authorData.authorInformation.surname;
                        author.Address = authorData.authorInformation.address;
                        author.Loc = authorData.authorInformation.loc;
                        author.ZipCode = authorData.authorInformation.zipCode;
                        author.State = authorData.authorInformation.state;
                        author.Country = authorData.authorInformation.country;

                    }
                }
                else
                {
                    throw new ExceptionUnableToConnect();
                }
            }
            else
            {
                throw new ExceptionInvalidSession();
            }

            return author;
        }

        /// <summary>
        /// Replaces the stored jury of a contest: members are cleared for the contest id, then each
        /// returned member is written with insertOrUpdate. With an empty session this returns
        /// without doing anything instead of throwing. A null reply still raises
        /// ExceptionUnableToConnect, and a reply without a members array leaves the existing jury
        /// in place.
        /// </summary>
        public void downloadJuryInformation(long contestId)
        {
            if (this.session != "")
            {
                ResponseJuryInContest rjic;
                ServerGetContestJury gcj = new comm.ServerGetContestJury();

                gcj.serverName = getServicePoint();
                gcj.serverPort = getServicePointPort();

                rjic = gcj.getContestJury(this.session, contestId);

                if (rjic != null)
                {
                    if (rjic.members != null)
                    {
                        Jury jury = new Jury();
                        jury.clean(contestId);

                        CLog.info_log("Jury members:");
                        for (int k = 0; k < rjic.members.Count(); k++)
                        {
                            CLog.info_log(" * "+ rjic.members[k].juryId.ToString() +" - "+
                                            rjic.members[k].juryName+" - "+
                                            rjic.members[k].juryEmail);

                            JuryMember juryMember = new JuryMember();
                            juryMember.ContestId = contestId;
                            juryMember.MemberId = rjic.members[k].juryId;
                            juryMember.Name = rjic.members[k].juryName;
                            juryMember.Email = rjic.members[k].juryEmail;

                            juryMember.insertOrUpdate();
                        }
                    }
                }
                else
                {
                    throw new ExceptionUnableToConnect();
                }
            }
        }

        /// <summary>
        /// Replaces the stored prizes of a contest with the server list, carrying each prize's
        /// name, count, type and order. An empty session returns without doing anything, a null
        /// reply throws ExceptionUnableToConnect, and a missing prizes array keeps the old rows.
        /// </summary>
        public void downloadPrizesInformation(long contestId)
        {
            if (this.session != "")
            {
                ResponsePrizesInContest rpic;
                ServerGetContestPrizes gcp = new comm.ServerGetContestPrizes();

                gcp.serverName = getServicePoint();
                gcp.serverPort = getServicePointPort();

                rpic = gcp.getContestPrizes(this.session, contestId);

                if (rpic != null)
                {
                    if (rpic.prizes != null)
                    {
                        // This instance only performs the cleanup; each prize below gets its own
                        // object.
                        Prize prz = new Prize();
                        prz.clean(contestId);

                        

                        for (int k = 0; k < rpic.prizes.Count() ; k++)
                        {
                            CLog.info_log("Prize: " + rpic.prizes[k].prizeId.ToString() +" - "+
                                            rpic.prizes[k].prizeName +" - "+
                                            rpic.prizes[k].howMany.ToString()+" - "+
                                            rpic.prizes[k].type.ToString()+" - "+
                                            rpic.prizes[k].order.ToString());

                            
                            Prize pz = new Prize();

                            pz.ContestId = contestId;
                            pz.PrizeId = rpic.prizes[k].prizeId;
                            pz.Name = rpic.prizes[k].prizeName;
                            pz.HowMany = rpic.prizes[k].howMany;
                            pz.Type = rpic.prizes[k].type;
                            pz.Order = rpic.prizes[k].order;

                            pz.insert();
                        }
                        
                    }
                }
                else
                {
                    throw new ExceptionUnableToConnect();
                }
            }
        }

        public void cleanAll()
        {
            // Wipes the local data through CleanTool; session and ContestId are left unchanged.
            CleanTool ct = new ZenmeVel.db.CleanTool();
            ct.cleanAll();
        }

        /// <summary>
        /// Función que abrirá la ventana de revisión del concurso. Se revisan las secciones, y si se puede se mira en el servidor
        /// si hay alguna actualización.
        /// </summary>
        /// <param name="dialog"></param>
        public void openContestReview(bool dialog = false)
        {
            // Any open review, section or voting window is closed first, so at most one tracked
            // window is open.
            closeWindows();

            this.contestReviewWindow = new ContestReview(this, this.ContestId);

            // With dialog set, the window is shown modally with no owner, and the closed handler
            // is called directly after ShowDialog returns. Otherwise the handler is attached to
            // Closed and the window is centred on the main window. In both cases ShowDialog blocks
            // until the review window closes.
            if (dialog)
            {
                this.contestReviewWindow.ShowDialog();
                contestReviewWindow_Closed(null, null);
            }
            else
            {
                this.contestReviewWindow.Closed += new EventHandler(contestReviewWindow_Closed);
                this.contestReviewWindow.Owner = mainWindow;
                this.contestReviewWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                this.contestReviewWindow.ShowDialog();
            }
        }

        /// <summary>
        /// Re-enables the main window's voting and login buttons once a review or section window
        /// closes; with no main window it does nothing.
        /// </summary>
        void contestReviewWindow_Closed(object sender, EventArgs e)
        {
            if (mainWindow != null)
            {
                mainWindow.btnProceedVoting.IsEnabled = true;
                mainWindow.btnLogin.IsEnabled = true;
            }
        }

        /// <summary>
        /// Opens the section chooser modally over the main window, reusing the review close handler
        /// to restore the main window's buttons.
        /// </summary>
        public void openContestVoteSectionIndex()
        {
            closeWindows();

            this.selectSectionForVoteWindow = new SelectSectionForVote(this, ContestId);
            this.selectSectionForVoteWindow.Owner = mainWindow;
            this.selectSectionForVoteWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.selectSectionForVoteWindow.Closed += new System.EventHandler(contestReviewWindow_Closed);
            this.selectSectionForVoteWindow.ShowDialog();
        }

        /// <summary>
        /// Closes each tracked window and drops its reference, so a later call does not close it
        /// again.
        /// </summary>
        private void closeWindows()
        {
            if (this.contestReviewWindow != null)
            {
                this.contestReviewWindow.Close();
                this.contestReviewWindow = null;
            }

            if (this.selectSectionForVoteWindow != null)
            {
                this.selectSectionForVoteWindow.Close();
                this.selectSectionForVoteWindow = null;
            }

            if (this.voteWindow != null)
            {
                this.voteWindow.Close();
                this.voteWindow = null;
            }
        }

        /// <summary>
        /// Chooses the voting screen: collection voting when the contest is flagged for it or the
        /// configuration forces it, otherwise per-work voting. Both windows are shown modelessly.
        /// The collection window is not stored, so closeWindows cannot close it later.
        /// </summary>
        public void openVotingWindow(long _sectionId)
        {
            closeWindows();

            if (isContestToVoteByCollections() || systemConfiguration.force_to_be_collection_contest)
            {
                Sections section = new Sections();
                section.getSection(_sectionId);
                new CollectionVotingArea(this, section).Show();
            }
            else
            {
                this.voteWindow = new VoteWindow(this, _sectionId);
                this.voteWindow.Show();
            }
        }

        /// <summary>
        /// Returning from voting reopens the section chooser, which first closes the tracked voting
        /// window.
        /// </summary>
        internal void closeVotingWindow()
        {   
            openContestVoteSectionIndex();
        }

        /// <summary>
        /// Asks the server to clear a section's votes. A null reply is ignored and a non-OK status
        /// is only logged; nothing is returned to the caller, so a failure shows up only in the
        /// log.
        /// </summary>
        public void cleanSectionVotesInServer(long sectionId)
        {
            if (session != "")
            {
                ServerCleanVotesInSections cvis = new ServerCleanVotesInSections();

                cvis.serverName = getServicePoint();
                cvis.serverPort = getServicePointPort();


                ZenmeVel.comm.structures.ResponseCleanVotesInSection rcvis = cvis.cleanVotesInSections(session,sectionId);
                if ((rcvis != null)&& (rcvis.status != ResponseStatus.STATUS_OK))
                {
                    CLog.info_log("ControlCenter.cleanSectionVotesInServer - Status : " + rcvis.status.ToString());

                }
            }
            else
            {
                throw new ExceptionInvalidSession();
            }
        }
    }
}
