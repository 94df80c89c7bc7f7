/*
 * Uploads the locally assigned prizes of a section to the server on a BackgroundWorker, and offers
 * helpers that send votes and selected works in bulk. A prize upload first raises
 * SynchronizationProcessInformationAvailable with the expected step counts. The worker then clears
 * the section's prizes on the server and sends one assignment per prized work, reporting through
 * SynchronizationProgressChanged and ending with SynchronizationFinished. Exceptions thrown on the
 * worker reach subscribers through the Error property of the finished event, not the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenmeVel.comm;
using ZenmeVel.comm.structures;
using System.ComponentModel;
using ZenmeVel.db;
using ZenmeVel.Exceptions;

namespace ZenmeVel.control
{
    /// <summary>
    /// Step totals for a progress display: one cleanup step plus one step per prized work.
    /// </summary>
    public class SynchronizerProcessInformation
    {
        public int howManyPrizes = 0 ;
        public int previousSteps = 1; // Limpieza de premios asignados
    }

    public class Synchronizer
    {
        /// <summary>
        /// Carries the session, the control center and the section id into the worker thread as its
        /// DoWork argument.
        /// </summary>
        private class argsForBW
        {
            public string session;
            public ControlCenter controlCenter;

            public long sectionId = -1;
        }
        #region Events

        //Declare the delegate (if using non-generic pattern).
        public delegate void SynchronizationProgressChangedEvent(Synchronizer sender, ProgressChangedEventArgs e);

        //Declare the event.
        public event SynchronizationProgressChangedEvent SynchronizationProgressChanged;


        public delegate void SynchronizationFinishedEvent(Synchronizer sender, RunWorkerCompletedEventArgs e);

        public event SynchronizationFinishedEvent SynchronizationFinished;

        public delegate void SynchronizationProcessInformationEvent(Synchronizer sender, SynchronizerProcessInformation e);

        public event SynchronizationProcessInformationEvent SynchronizationProcessInformationAvailable;




        /// <summary>
        /// BackgroundWorker raises ProgressChanged and RunWorkerCompleted on the synchronization
        /// context captured at RunWorkerAsync. When the upload is started from the WPF UI thread,
        /// these events therefore reach subscribers on that thread.
        /// </summary>
        protected void onPrizeSynchronizationProgressChanged(ProgressChangedEventArgs e)
        {
            //Raise the event by using the () operator.
            if (SynchronizationProgressChanged != null)
            {
                SynchronizationProgressChanged(this, e);
            }
        }

        protected void onFinished(RunWorkerCompletedEventArgs returnValues)
        {
            //Raise the event by using the () operator.
            if (SynchronizationFinished != null)
            {
                SynchronizationFinished(this, returnValues);
            }
        }
        protected void onProcessInformationAvailable(SynchronizerProcessInformation si)
        {
            if (SynchronizationProcessInformationAvailable != null)
            {
                SynchronizationProcessInformationAvailable(this, si);
            }
        }
        #endregion


        /// <summary>
        /// Announces the number of works returned by getWorksWithPrizesInSection; for a negative
        /// section id no event is raised.
        /// </summary>
        private void setupStatusBar(long _sectionId)
        {
            SynchronizerProcessInformation spi = new SynchronizerProcessInformation();

            if (_sectionId >= 0)
            {
                List<Works> works = Works.getWorksWithPrizesInSection(_sectionId);

                spi.previousSteps = 1; //Borrado
                spi.howManyPrizes = works.Count();

                onProcessInformationAvailable(spi);
            }

        }

        /// <summary>
        /// Returns STATUS_OK or the server's failing status. A null reply throws
        /// ExceptionUnableToConnect and an empty session throws ExceptionInvalidSession; when
        /// called from the worker, either exception ends the background run.
        /// </summary>
        public ResponseStatus cleanPrizesInSectionInServer(ControlCenter cc, string session, long sectionId)
        {
            ResponseStatus exitCode = ResponseStatus.STATUS_OK;
            if (session != "")
            {
                ServerCleanPrizesAssignedInSections cpais = new ServerCleanPrizesAssignedInSections();

                cpais.serverName = cc.getServicePoint();
                cpais.serverPort = cc.getServicePointPort();

                

                ZenmeVel.comm.structures.ResponseCleanPrizesInSection rcpis = cpais.cleanPrizesInSection(session,sectionId);
                if (rcpis == null)
                {
                    throw new ExceptionUnableToConnect();
                }
                if ((rcpis != null) && (rcpis.status != ResponseStatus.STATUS_OK))
                {
                    CLog.info_log("Synchronizer.cleanPrizesInSectionInServer - Status : " + rcpis.status.ToString());
                    exitCode = rcpis.status;
                }
            }
            else
            {
                throw new ExceptionInvalidSession();
            }

            return exitCode;
        }

        /// <summary>
        /// Función que reenvía los premios asignados a los trabajos
        /// </summary>
        /// <param name="sectionId">Identificador de la sección del concurso</param>
        /// <returns></returns>
        public int synchronizePrizesInSection(ControlCenter _cc, long sectionId)
        {
            // Returns 0 at once; the real outcome arrives later through SynchronizationFinished.
            // Handlers should be attached before this call, because setupStatusBar raises its
            // event synchronously here.
            int exitCode = 0;
            BackgroundWorker worker = new BackgroundWorker();

            argsForBW bwargs = new argsForBW();

            bwargs.sectionId = sectionId;
            bwargs.session = _cc.Session;
            bwargs.controlCenter = _cc;

            setupStatusBar(sectionId);

            worker.WorkerReportsProgress = true;
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);

            worker.RunWorkerAsync(bwargs);

            return exitCode;
            
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            onFinished(e);
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            onPrizeSynchronizationProgressChanged(e);
        }

        /// <summary>
        /// Runs on a pool thread. Cleanup comes first, so the server holds only the assignments
        /// sent afterwards. A non-OK cleanup status aborts the run before any prize is sent.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            argsForBW argsClass = (argsForBW)e.Argument;
            BackgroundWorker worker = (BackgroundWorker)sender;
            ServerAssignPrizeToWork sapw = new ServerAssignPrizeToWork();
            List<Works> worksWithPrizes=null;

            ZenmeVel.comm.structures.ResponseAssignPrizeToWork rapw;
            ResponseStatus cleanStatus;

            sapw.serverName = argsClass.controlCenter.getServicePoint();
            sapw.serverPort = argsClass.controlCenter.getServicePointPort();

            // La primera operacion es borrar las asignaciones de premios que hay para la sección en el servidor.
            cleanStatus = cleanPrizesInSectionInServer(argsClass.controlCenter, argsClass.session, argsClass.sectionId);
            if (cleanStatus != ResponseStatus.STATUS_OK)
            {
                throw new ExceptionErrorSynchronizingPrizes(cleanStatus);
            }
            // Progress values are step counts: 1 is reported after cleanup, then k + 1 after the
            // work at index k. Three prized works therefore give 1, 1, 2, 3.
            worker.ReportProgress(1);

            // The list is read again here rather than reusing the count from setupStatusBar, so
            // the works sent are those stored when the worker runs.
            worksWithPrizes = Works.getWorksWithPrizesInSection(argsClass.sectionId);

            for (int k = 0; k < worksWithPrizes.Count(); k++)
            {
                Works w = worksWithPrizes[k];

                rapw = sapw.assignPrizeToWork(argsClass.session, 
                                        argsClass.sectionId, 
                                        w.WorkId, 
                                        w.PrizeIdReceived,
                                        w.ContestId);

                // The first null reply or failing status ends the loop by throwing. Works already
                // sent stay assigned on the server and the rest are not sent.
                if (rapw == null)
                {
                    throw new ExceptionUnableToConnect();
                }
                else if (rapw.status != ResponseStatus.STATUS_OK)
                {
                    throw new ExceptionErrorSynchronizingPrizes(rapw.status);
                }

                worker.ReportProgress(k+1);
                
            }
        }


        /// <summary>
        /// Sends one block of a section's votes, using the section loaded from the local database.
        /// blockToSync is passed unchanged to the connector; countSynchronizationBlocks gives how
        /// many blocks a section has.
        /// </summary>
        public ZenmeVel.comm.structures.ResponseSendBulkVotes synchronizeBulkVotesInSection(ControlCenter _cc, long sectionId, int blockToSync)
        {
            ServerSendBulkVotes sbv = new ServerSendBulkVotes();
            sbv.serverName = _cc.getServicePoint();
            sbv.serverPort = _cc.getServicePointPort();

            ZenmeVel.db.Sections s = new Sections();
            s.getSection(sectionId);

            return sbv.sendBulkVotes(_cc.Session, s, blockToSync);

            
        }

        /// <summary>
        /// Sends the section's selected works in a single request with the current session,
        /// returning the connector's reply as it is.
        /// </summary>
        public ZenmeVel.comm.structures.ResponseSendBulkSelectedWorks synchronizeBulkSelectedWorksInSection(ControlCenter _cc, long sectionId)
        {
            ServerSendBulkSelectedWorks sbsw = new ServerSendBulkSelectedWorks();
            sbsw.serverName = _cc.getServicePoint();
            sbsw.serverPort = _cc.getServicePointPort();

            ZenmeVel.db.Sections s = new Sections();
            s.getSection(sectionId);

            return sbsw.sendBulkSelectedWorks(_cc.Session, s);


        }



        /// <summary>
        /// Ceiling division of the count from getCountWorksInSection by VOTES_SYNC_BLOCK_SIZE. For
        /// example, 250 gives 2 full blocks plus 1 for the remaining 50, so 3; 200 gives exactly 2;
        /// 0 gives 0.
        /// </summary>
        public int countSynchronizationBlocks(long sectionId)
        {
            var section = new ZenmeVel.db.Sections();

            section.getSection(sectionId);

            long votes = section.getCountWorksInSection(sectionId);

            var block_number = (int)(votes / ControlCenter.VOTES_SYNC_BLOCK_SIZE);
            if ((votes % ControlCenter.VOTES_SYNC_BLOCK_SIZE) > 0) block_number += 1;

            return block_number;
        }
    }
}
