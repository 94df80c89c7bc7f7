using ZenmeVel.control;
using ZenmeVel.Exceptions;
using ZenmeVel.comm;
using ZenmeVel.comm.structures;
using System;
using System.Data.SQLite;
using System.ComponentModel;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;

namespace ZenmeVel.db
{
    #region Clase Sections
    /// <summary>
    /// Clase que representa las secciones de un concurso en las que se agrupan
    /// las obras. Todas las obras deben pertenecer a una seccion.
    /// </summary>
    public class Sections : DBImporter
    {
        public event WorkIntegrityTestedHandler WorkIntegrityTested;
        /// <summary>
        /// Raised once per work by checkIfAllImagesAreDownloaded, always with the same itpi
        /// instance.
        /// </summary>
        private void OnWorkIntegrityTested(IntegrityTestProcessInformation itpi)
        {
            if (WorkIntegrityTested != null)
                WorkIntegrityTested(this, itpi);
        }

        #region campos privados de la clase
        private Int64 sectionId;  // identificador de la seccion del concurso en la tabla de secciones
        private Int64 contestId;  // identificador del concurso al que pertenece esta seccion
        private String sectionName; // nombre de la seccion
        private String description; // descripcion de la seccion
        private Int64 imagesPerAutor;  // imagenes maximas que puede tener un autor en la seccion
        private Int64 averageType;  // tipo de media que se usa en la seccion
        private Int64 worksInSection;  // numero de obras que contiene la seccion
        private Double cutValue;  // valor del corte en la seccion
        /// <summary>
        /// This cache is static, so all instances share it for the life of the process. Entries are
        /// never refreshed, so an id changed later through updateCoherenceRelatedSectionId is not
        /// seen for a section already cached.
        /// </summary>
        private static Dictionary<long, long> coherence_lookup_table; // cache de secciones de coherencia relacionadas
        #endregion

        #region propiedades publicas de la clase
        /// <summary>
        /// Propiedad que devuelve el identificador de la seccion
        /// </summary>
        public Int64 SectionId
        {
            get { return sectionId; }
            set { sectionId = value; OnPropertyChanged("SectionId"); }
        }

        /// <summary>
        /// Propiedad que devuelve el identificador del Concurso al que
        /// pertenece la seccion
        /// </summary>
        public Int64 ContestId
        {
            get { return contestId; }
            set { contestId = value; OnPropertyChanged("ContestId"); }
        }

        /// <summary>
        /// Propiedad que devuelve el nombre de la seccion
        /// </summary>
        public String SectionName
        {
            get { return sectionName; }
            set { sectionName = value; OnPropertyChanged("SectionName"); }
        }

        /// <summary>
        /// Propiedad que devuelve la descripcion de la seccion
        /// </summary>
        public String Description
        {
            get { return description; }
            set { description = value; OnPropertyChanged("Description"); }
        }

        /// <summary>
        /// Propiedad que devuelve el numero maximo de obras 
        /// que puede tener un autor 
        /// </summary>
        public Int64 ImagesPerAutor
        {
            get { return imagesPerAutor; }
            set { imagesPerAutor = value; OnPropertyChanged("ImagesPerAutor"); }
        }

        /// <summary>
        /// Propiedad que devuelve el tipo de media
        /// </summary>
        public Int64 AverageType
        {
            get { return averageType; }
            set { averageType = value; OnPropertyChanged("AverageType"); }
        }

        /// <summary>
        /// Propiedad que devuelve el numero de obras que hay en la seccion
        /// </summary>
        public Int64 WorksInSection
        {
            get { return worksInSection; }
            set { worksInSection = value; OnPropertyChanged("WorksInSection"); }
        }

        /// <summary>
        /// Propiedad que devuelve el valor de corte de la seccion.
        /// </summary>
        public Double CutValue
        {
            get { return cutValue; }
            set { cutValue = value; OnPropertyChanged("CutValue"); }
        }

        /// <summary>
        /// A no ser que especifiquemos lo contrario, cada seccion tiene su propio algoritmo de coherencia, que se
        /// deberá calcular y en el que estarán registrados todos los votos emitidos por el jurado en la sección en
        /// donde se calcula.
        /// 
        /// Puede darse el caso de que haya que aplicar para distintas secciones un mismo algoritmo de coherencia.
        /// En este caso, se define una sección a la que llamamos target o sección relacionada. Esta sección tampoco tiene
        /// un algoritmo de coherencia probablemente propio porque se usa el de la sección relacionada.
        /// 
        /// Cuando interese es rescatar los datos de coherencia para cualquier sección de la que queramos saber su 
        /// algoritmo de coherencia, se debe proceder de la siguiente forma:
        /// 
        /// 1. Leer el dato de la columna 'coherence_related_section_id' (devuelto por este getter)
        /// 
        /// 2. El valor devuelto en los puntos anteriores nos dice el identificador de la sección que se encarga del calculo
        /// del algoritmo de coherencia, para lo que se tendrá en cuenta los votos emitidos en ella, aunque es la sección
        /// que estamos trabajando la que se rankea, se juntan o se seleccionan o descartan.
        /// </summary>
        public Int64 coherence_related_section_id
        {
            get { return _coherence_related_section_id; }
            set { _coherence_related_section_id = value; OnPropertyChanged("coherence_related_section_id"); }
        }

        /// <summary>
        /// Defaults to -1, the same value get_coherence_related_section returns when the section
        /// row is not found.
        /// </summary>
        Int64 _coherence_related_section_id = -1;
        #endregion

        #region metodos de la clase
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        public Sections() : base()
        {
        }

        /// <summary>
        /// Metodo que almacena en la tabla de secciones un nuevo registro.
        /// </summary>
        public void insert()
        {
            // Text values are wrapped in single quotes, with embedded quotes doubled. Numbers are
            // inlined, and CutValue uses the invariant culture so the decimal separator is always
            // a dot.
            String sql = "Insert into Sections" +
                " (idSection, idContest, sectionName, description, imagesPerAutor," +
                " averageType, cutValue, coherence_related_section_id) " +
                " values (" + SectionId.ToString() + ", " + ContestId.ToString() + ", '" + (SectionName ?? "").Replace("'", "''") + "', '"
                + (Description ?? "").Replace("'", "''") + "', " + ImagesPerAutor.ToString() + ", " + AverageType.ToString() + ", "
                + CutValue.ToString(CultureInfo.InvariantCulture) + ", "
                + coherence_related_section_id.ToString() + ")";

            query(sql);
        }

        /// <summary>
        /// Metodo que actualiza el valor de corte de la seccion
        /// </summary>
        public void updateCutValue()
        {
            // The invariant culture keeps a dot as the decimal separator, whatever the locale.
            String sql = "update Sections set cutValue=" +
                CutValue.ToString(CultureInfo.InvariantCulture) +
                " Where IdSection=" + SectionId.ToString();
            query(sql);
        }

        public void updateCoherenceRelatedSectionId()
        {
            String sql = "update Sections set coherence_related_section_id=" +
                coherence_related_section_id.ToString() +
                " Where IdSection=" + SectionId.ToString();
            query(sql);
        }

        /// <summary>
        /// Metodo que rellena los campos de la seccion con los 
        /// datos recuperados de la tabla de secciones de la base de datos.
        /// </summary>
        /// <param name="sectionId">Identificador de la seccion a recuperar</param>
        public void getSection(Int64 sectionId)
        {
            String sql = "Select idSection, idContest, sectionName, description, imagesPerAutor," +
                            " averageType, cutValue, coherence_related_section_id from Sections where idSection=" + sectionId.ToString();

            // creamos un objeto de tipo Connection para comunicarnos con la base de datos
            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                SQLiteDataReader reader = null;
                try
                {
                    cn.Open();
                    // creamos un objeto de tipo command que encapsule la sentencia sql que se va a ejecutar.
                    // Es creado a partir de la conexion existente
                    SQLiteCommand cmd = new SQLiteCommand(sql, cn);

                    // almacenamos en el reader el resultado de ejecutar la sentencia sql
                    reader = cmd.ExecuteReader();
                    // Leemos los datos de la seccion recuperada de la tabla. 
                    // Solo se recupera una ya que el identificador es unico
                    if (reader.Read())
                    {
                        SectionId = (Int64)reader["idSection"];
                        ContestId = (Int64)reader["idContest"];
                        SectionName = (String)reader["sectionName"];
                        Description = (String)reader["description"];
                        ImagesPerAutor = (Int64)reader["imagesPerAutor"];
                        AverageType = (Int64)reader["averageType"];
                        CutValue = (Double)reader["cutValue"];
                        coherence_related_section_id = (Int64)reader["coherence_related_section_id"];
                    }
                }
                finally
                {
                    if (reader != null)  // cerramos el reader previamente abierto
                        reader.Close();
                    if (cn != null) // cerramos la conexion previamente abierta
                        cn.Close();
                }
            }
        }

        public String get_voting_scheme (Int64 section_id)
        {
            // Este campo alojará el valor a retornar y será el nombre del esquema de votación usado en la sección
            String resultado = null;

            // La sentencia SQL que buscará en la base de datos
            String sql = String.Format("select c.esquema_de_voto from Sections s, Contests c where s.idContest = c.idConcurso " +
                " and s.idSection = {0}", section_id);

            // Creamos una conexion con la base de datos y recuperamos el nombre del esquema de votación usado en la sección  
            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                SQLiteDataReader reader = null;
                try
                {
                    // Usando la conexión lanza la sentencia SQL 
                    cn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(sql, cn);
                    reader = cmd.ExecuteReader();

                    // Leemos los datos de la sección recuperada y rellenamos la variable a retornar
                    if (reader.Read())
                    {
                        resultado = (String)reader["esquema_de_voto"];
                    }
                }
                finally
                {
                    if (reader != null)  // cerramos el reader previamente abierto
                        reader.Close();
                    if (cn != null) // cerramos la conexion previamente abierta
                        cn.Close();
                }
            }

            // Retornamos el valor
            return resultado;
        }

        /// <summary>
        /// Metodo que devuelve el numero de obras que hay en la seccion
        /// </summary>
        /// <param name="sectionId">Identificador de la seccion</param>
        /// <returns></returns>
        public Int64 getCountWorksInSection(Int64 sectionId)
        {
            String sql = "Select count(*) from WorksInSections where sectionId=" + sectionId.ToString();

            Int64 worksInSection = 0;
            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                try
                {
                    cn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(sql, cn);
                    worksInSection = (Int64)cmd.ExecuteScalar(); // obtenemos el numero de obras
                }
                finally
                {
                    if (cn != null)
                        cn.Close();
                }
            }
            return worksInSection;
        }

        /// <summary>
        /// Metodo que devuelve el numero de obras de la seccion que ya se han descargado
        /// </summary>
        /// <param name="sectionId"></param>
        /// <returns></returns>
        public Int64 getCountWorksDownloaded(Int64 sectionId)
        {
            // Only works with imageDownloaded exactly 1 are counted.
            String sql = "select count(*) from WorksInSections wis, Works w " +
                " where wis.workId = w.workId and w.imageDownloaded = 1 and wis.sectionId = " +
                sectionId.ToString();

            Int64 worksInSection = 0;
            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                try
                {
                    cn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(sql, cn);
                    worksInSection = (Int64)cmd.ExecuteScalar(); // obtenemos el numero de obras
                }
                finally
                {
                    if (cn != null)
                        cn.Close();
                }
            }
            return worksInSection;
        }

        public Int64 getCountWorksDownloadPending(Int64 sectionId)
        {
            // Only works with imageDownloaded exactly 0 are counted. A work with any other value
            // appears in neither this count nor getCountWorksDownloaded.
            String sql = "select count(*) from WorksInSections wis, Works w " +
            " where wis.workId = w.workId and w.imageDownloaded = 0 and wis.sectionId = " +
            sectionId.ToString();

            Int64 worksInSection = 0;
            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                try
                {
                    cn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(sql, cn);
                    worksInSection = (Int64)cmd.ExecuteScalar(); // obtenemos el numero de obras
                }
                finally
                {
                    if (cn != null)
                        cn.Close();
                }
            }
            return worksInSection;
        }

        /// <summary>
        /// Metodo que devuelve la lista de obras de una seccion
        /// </summary>
        /// <param name="sectionId">Identificador de la seccion</param>
        /// <returns></returns>
        public List<Works> getWorksInSection(Int64 _sectionId, Works_Filter filter, Works_Sort sort, String textToSearch = null)
        {
            // lista de las obras de la seccion
            List<Works> worksInSection = new List<Works>();

            // Sentencia SQL para recuperar las obras se construira en estos dos pasos
            // paso 1 - segun el filter que se ha especificado como parametro se filtran las obras de la sec
            // paso 2 - una vez obtenido el listado se ordena por el criterio marcado por parametro y que viene de la interfaz de usuario
            // 
            // Por tanto, siendo el sectionId obligatorio lo introduciremos en las variables sql ya que no afecta a ninguno de los filtros 
            // que hay que aplicar posteriormente.

            // paso 1 - seleccion de las obras filtradas segun el parametro de filtrado
            String sql = null;
            switch (filter)
            {
                case Works_Filter.FILTER_NO_FILTER:
                    sql = " Select w.workId, w.idAutor, w.title, w.url, w.media, w.hd, w.imageDownloaded, " +
                          " w.selected, ws.contestId, ws.sectionId, w.score, w.prizeId, a.State, a.Country " +
                          " from WorksInSections ws, Works w, Authors a where w.idAutor=a.id and ws.workId = w.workId and ws.sectionId = " + _sectionId.ToString();
                    break;
                case Works_Filter.FILTER_SELECTED_WORKS:
                    sql = " Select w.workId, w.idAutor, w.title, w.url, w.media, w.hd, w.imageDownloaded, " +
                          " w.selected, ws.contestId, ws.sectionId, w.score, w.prizeId, a.State, a.Country " +
                          " from WorksInSections ws, Works w, Authors a where w.idAutor=a.id and ws.workId = w.workId and ws.sectionId = " + _sectionId.ToString() + " and w.selected=1";
                    break;
                case Works_Filter.FILTER_NOT_VOTED:
                    // primero calculamos los miembros del jurado que hay
                    Jury jury = new Jury();
                    // The jury size comes from this instance's ContestId, not from the contest of
                    // _sectionId. The instance must therefore already hold the right contest.
                    int howManyJuryMembers = jury.getMembers(ContestId).Count();

                    // A work is excluded only when its vote count equals the jury size exactly. A
                    // work with more votes than members still appears as not voted.
                    sql = " select w.workId, w.idAutor, w.title, w.url, w.media, w.hd, w.imageDownloaded, " +
                         " w.selected, wis.contestId, wis.sectionId, w.score, w.prizeId, a.State, a.Country " +
                         " from works w, WorksInSections wis, Authors a " +
                         " where w.idAutor=a.id and wis.workId = w.workId and wis.sectionId=" + _sectionId.ToString() +
                         " and w.workId not in " +
                         " (     select workid " +
                         "     from votes " +
                         "     where sectionId=" + _sectionId.ToString() +
                         "    group by workId " +
                         "     having count(workid) = " + howManyJuryMembers.ToString() + ")";
                    break;
            }

            // incluimos las condiciones de busqueda si viene de la interfaz de usuario
            if (textToSearch != null)
            {
                // Necesitamos que la busqueda se realice también por nombre del país, nombre del estado y ID del autor
                // para ello construimos una cadena que los junta todos en un solo campo y despues lo comparamos con lo que llega del filtro
                // de busqueda. De esta forma, con una sola comparacion ya estamos buscando en los tres campos.

                // Para que la busqueda se efectue independientemente de si es en mayusculas o minusculas, es necesario hacer que
                // los dos terminos de la condicion tengan la misma forma, es decir, que ambos estén en mayusculas o minusculas.
                sql += " and upper (w.idAutor || Country || State) like upper('%' || @textToSearch || '%')";
            }

            // paso 2 - seleccion del orden de las obras segun la seleccion del usuario
            switch (sort)
            {
                case Works_Sort.SORT_ID_ASC:
                    sql += " order by w.workId asc";
                    break;
                case Works_Sort.SORT_ID_DESC:
                    sql += " order by w.workId desc";
                    break;
                case Works_Sort.SORT_SCORE_ASC:
                    sql += " order by w.score asc";
                    break;
                case Works_Sort.SORT_SCORE_DESC:
                    sql += " order by w.score desc";
                    break;
                case Works_Sort.SORT_PSEUDO_RANDOM:
                    // Sorts by the last four digits of insertionTime, descending. The order looks
                    // mixed but is the same on every call for the same data.
                    sql += " order by (w.insertionTime % 10000) desc";
                    break;
                case Works_Sort.SORT_BY_AUTOR:
                    // getCollections depends on all of an author's works being adjacent, which
                    // this sort provides.
                    sql += " order by w.idAutor, w.workId asc";
                    break;
            }

            // creamos un objeto de tipo Connection para comunicarnos con la base de datos
            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                // declaramos el objeto SQLiteDataReader que se encargará de leer los datos de la tabla de obras
                SQLiteDataReader reader = null;
                System.Console.WriteLine("SQL: " + sql);
                try
                {
                    cn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(sql, cn);
                    if (textToSearch != null)
                        cmd.Parameters.AddWithValue("@textToSearch", textToSearch);

                    // almacenamos en el reader el resultado de ejecutar la sentencia sql
                    reader = cmd.ExecuteReader();

                    // leemos las obras de la tabla de obras
                    while (reader.Read())
                    {
                        Works _work = new Works();
                        _work.ContestId = (Int64)reader["contestId"];
                        _work.SectionId = (Int64)reader["sectionId"];
                        _work.WorkId = (Int64)reader["workid"];
                        _work.AutorId = (Int64)reader["idautor"];
                        _work.Title = (String)reader["title"];
                        _work.Url = (String)reader["url"];
                        _work.Media = (Int64)reader["media"];
                        _work.Selected = (Int64)reader["selected"];
                        _work.Hd = (Int64)reader["hd"];
                        _work.ImageDownloaded = (Int64)reader["imageDownloaded"];
                        _work.Score = (Double)reader["score"];
                        _work.PrizeIdReceived = (Int64)reader["prizeId"];
                        _work.Author = new Author();
                        _work.Author.AuthorId = _work.AutorId;
                        _work.Author.Country = (String)reader["Country"];
                        _work.Author.State = (String)reader["State"];

                        worksInSection.Add(_work);
                    }
                }
                catch (Exception ex)
                {
                    CLog.error_log("Sections.getWorksInSection - Error: " + ex.Message);
                }
                finally
                {
                    if (reader != null)  // cerramos el reader previamente abierto
                        reader.Close();
                    if (cn != null) // cerramos la conexion previamente abierta
                        cn.Close();
                }
            }
            return worksInSection;
        }

        /// <summary>
        /// Builds one Collection per run of consecutive works by the same author. This relies on
        /// the SORT_BY_AUTOR order. For example, authors 5, 5, 7 give two collections.
        /// </summary>
        public List<Collection> getCollections(Int64 sectionId)
        {
            // Obtenemos todas las obras de la seccion
            List<Works> lw = getWorksInSection(sectionId, Works_Filter.FILTER_NO_FILTER, Works_Sort.SORT_BY_AUTOR);

            List<Collection> collections = new List<Collection>();

            Int64 incumbentAutorId = 0;
            Collection incumbentCollection = null;
            for (int i = 0; i < lw.Count; i++)
            {
                if (lw[i].AutorId != incumbentAutorId) // Obra de un autor diferente al incumbente
                {
                    // Añadimos a la lista la colección del autor incumbente, si es que existía el incumbente y la
                    // guardamos en la lista de colecciones
                    if (incumbentCollection != null)
                        collections.Add(incumbentCollection);

                    // A esta nueva obra le tenemos que crear la colección
                    incumbentCollection = new Collection(coherence_related_section_id);
                    incumbentCollection.IdAutor = lw[i].AutorId;
                    incumbentCollection.IdSection = sectionId;
                    incumbentAutorId = lw[i].AutorId;
                }
                incumbentCollection.AddWork(lw[i]);
            }

            // Al finalizar añadimos a la lista la colección del autor incumbente, si es que lo había
            if (incumbentCollection != null)
                collections.Add(incumbentCollection);

            return collections;
        }

        /// <summary>
        /// Metodo que chequea si todas las obras de la seccion se han descargado
        /// </summary>
        /// <param name="backgroundWorker">Es el objeto que permite al trabajador informar del progreso</param>
        /// <returns>true si se han descargado todas las obras</returns>
        public Boolean checkIfAllImagesAreDownloaded(Int64 sectionId, BackgroundWorker backgroundWorker = null)
        {
            Boolean allImagesAreDownloaded = true;

            // obtenemos las obras que hay en la seccion
            List<Works> lw = getWorksInSection(sectionId, Works_Filter.FILTER_NO_FILTER, Works_Sort.SORT_ID_ASC);

            IntegrityTestProcessInformation itpi = new IntegrityTestProcessInformation();
            itpi.totalWorksToTest = lw.Count;
            itpi.backgroundWorker = backgroundWorker;

            // recorremos cada una de las obras
            for (int i = 0; i < lw.Count; i++)
            {
                // Comprobamos si cada imagen de cada obras está descargada usando la
                // función checkIfIsImageDownloaded del objeto Work
                // Si la imagen no está descargada, el acumulador pasa a false
                if (lw[i].checkIfIsImageDownloaded(lw[i].WorkId) == false)
                    allImagesAreDownloaded = false;

                // Las imágenes asásperas o thumbnails también deberán estar descargadas
                if (lw[i].checkIfIsThumbnailDownloaded(lw[i].WorkId, true, true) == false)
                    allImagesAreDownloaded = false;

                // The same itpi object is reused, so a handler that keeps it sees later values.
                itpi.testedWork = i;
                OnWorkIntegrityTested(itpi);
            }

            return allImagesAreDownloaded;
        }

        /// <summary>
        /// Metodo que cuenta el numero de obras de la seccion que ya han ha sido votadas por todos los miembros del jurado.
        /// </summary>
        /// <returns></returns>
        public Int64 countVotedWorksInSection()
        {
            // numero de miembros del jurado en el concurso
            Int64 howManyMembers = 0;

            // obtenemos el numero de jueces que existen en el jurado
            Jury j = new Jury();
            // Counts works with at least as many votes as there are members. With no members,
            // every work that has any vote counts as voted. Returns 0 on error.
            howManyMembers = j.getMembers(ContestId).Count();

            String sql = "select count(*) " +
            " from (     " +
            "select workId " +
            "    from Votes " +
            "    where sectionid = " + SectionId.ToString() +
            "    group by workId " +
            "    having count(*) >= " + howManyMembers.ToString() +
            "    ) voted";

            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                SQLiteDataReader reader = null;
                Int64 countVotedWorksInSection = 0; // en esta variable se acumuala las obras de la seccion que ya han sido pasado por el jurado
                try
                {
                    cn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(sql, cn);
                    countVotedWorksInSection = (Int64)cmd.ExecuteScalar();
                }
                catch (Exception ex)
                {
                    CLog.error_log("Sections.countVotedWorksInSection - Error: " + ex.Message);
                }
                finally
                {
                    if (reader != null)  // cerramos el reader previamente abierto
                        reader.Close();
                    if (cn != null) // cerramos la conexion previamente abierta
                        cn.Close();
                }
                return countVotedWorksInSection;
            }
        }

        /// <summary>
        /// Metodo que recupera para cada puntuacion el numero de obras que han obtenido 
        /// </summary>
        /// <returns></returns>
        public List<Int32> calculateVoteDistribution(Int64 _sectionId, Int32 voto_minimo_emitible, Int32 voto_maximo_emitible)
        {
            // Definimos una lista para posteriormente retornarla
            List<Int32> result = new List<Int32>();

            // Declaramos como variables temporales las que recuperaremos de la tabla de resultados
            Int32 score = 0;
            Int32 howManyWorks = 0;

            // Votes are grouped by their exact stored value.
            String sql = "select vote, count(*) as howmany " +
            " from Votes " +
            " where sectionId=" + _sectionId.ToString() +
            " group by vote order by vote";

            // declaramos la conexion 
            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                SQLiteDataReader reader = null;
                try
                {
                    // llenamos la lista con tantos 0 como puntuaciones allá, ya que
                    // algunas puede que no se hayan otorgado y habrían quedado sin representación
                    // en la consulta.
                    // Estas puntuaciones nos serán retornadas como parte de la lista de resultados, 
                    // se hubieran encontrado o no.
                    for (int i = voto_minimo_emitible; i <= voto_maximo_emitible; i++)
                    {
                        result.Add(0);
                    }

                    // abrimos la conexion y lanzamos la sentencia sql
                    cn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(sql, cn);
                    reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        // recuperamos un registro de la tabla de resultados
                        score = (Int32)(Double)reader["vote"];
                        howManyWorks = (Int32)(Int64)reader["howmany"];

                        // actualizamos con los datos de esa puntuacion la lista
                        result[score - voto_minimo_emitible] = howManyWorks;
                    }
                }
                catch (Exception ex)
                {
                    CLog.error_log("Sections.calculateVoteDistribution - Error: " + ex.Message);
                }
                finally
                {
                    if (reader != null)  // cerramos el reader previamente abierto
                        reader.Close();
                    if (cn != null) // cerramos la conexion previamente abierta
                        cn.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Este método votes si todas las obras de la sección en cuestión han sido
        /// votadas VOTOS_POR_OBRA veces cada una. En caso afirmativo, retornará
        /// true indicando que no hay votaciones pendientes de emitir. En caso negativo
        /// retornará false indicando que hay aún votos que emitir
        /// </summary>
        /// <returns></returns>
        public bool areAllWorksVoted(int howManyJuryMembers)
        {
            // True when the pending count is zero or below.
            return countWorksPendingOfVote(howManyJuryMembers) <= 0;
        }

        /// <summary>
        /// Cuenta el número de obras que no han recibido todos los votos necesarios
        /// </summary>
        /// <returns></returns>
        public long countWorksPendingOfVote(int howManyJuryMembers)
        {
            // Obtenemos la cantidad de obras que hay en la sección
            long howManyWorksInSection = getCountWorksInSection(SectionId);

            // Extraeremos de ese resultado la cantidad de obras que sí han recibido todos sus votos.
            // Al final quedaría la cantidad de obras que todavía estarían pendientes de votar.

            // Calculamos la cantidad de obras que ya han recibido todos los votos necesarios, de las que hay registradas en la tabla

            String sql =
            @" select count(*) from (
            select workId
            from votes
            where sectionId=" + SectionId.ToString() + @" group by workId
            having count(*) = " + howManyJuryMembers.ToString() +
            ") ";

            long howManyVotedWorksInSection = 0; // hace de acumulador para calcular cuantas obras han sido votadas
            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                try
                {
                    // We must open connection against database and then launch SQL sentence
                    cn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(sql, cn);
                    howManyVotedWorksInSection = (long)cmd.ExecuteScalar();
                }
                catch (Exception ex)
                {
                    CLog.error_log("Sections.countWorksWithScoreBetween - Error: " + ex.Message);
                }
                finally
                {
                    if (cn != null)  // close database connection
                        cn.Close();
                }
            }

            return howManyWorksInSection - howManyVotedWorksInSection;
        }

        /// <summary>
        /// Use this procedure to calculate that given a list of possible votes, how works have
        /// received one, two, three votes, etc. This procedure shows distribution of all the votes
        /// emitted but not per obras, but per general.
        /// </summary>
        /// <param name="_sectionId"></param>
        /// <param name="voto_minimo_emitible"></param>
        /// <param name="voto_maximo_emitible"></param>
        /// <returns></returns>
        public List<Int32> calculate_general_vote_distribution(Int64 _sectionId, Int32 voto_minimo_emitible, Int32 voto_maximo_emitible)
        {
            // This list will be returned after process the data and will include information about
            // how many votes have been emitted of every possible vote
            List<Int32> result = new List<Int32>();

            try
            {
                // For every vote
                for (Int32 i = voto_minimo_emitible; i <= voto_maximo_emitible; i++)
                {
                    // Calculamos cuantas obras tienen una puntuación igual o mayor y menor que la indicada por i
                    // y se la añadimos a la lista de resultado
                    result.Add(count_votes_submitted_in_section_with_value (_sectionId, i, i + 1));
                }
            }
            catch (Exception ex)
            {
                CLog.error_log("Sections.calculateScoreDistribution - Error: " + ex.Message);
            }

            // Finalmente retornamos el resultado
            return result;
        }

        /// <summary>
        /// Use this procedure to calculate how many works have received a total score that is between minimum and maximum
        /// votes possible. To call this procedure originally you could use the parameters:
        /// .. calculate_accumulated_score_distribution_per_work (section_Id, voto_minimo_emitible, voto_maximo_emitible)
        /// </summary>
        /// <param name="_sectionId"></param>
        /// <param name="voto_minimo_emitible"></param>
        /// <param name="voto_maximo_emitible"></param>
        /// <returns></returns>
        public List<Int32> calculate_accumulated_score_distribution_per_work(Int64 _sectionId, Int32 voto_minimo_emitible, Int32 voto_maximo_emitible)
        {
            List<Int32> result = new List<Int32>();
            try
            {
                for (Int32 i = voto_minimo_emitible; i <= voto_maximo_emitible; i++)
                {
                    result.Add(count_works_with_accumulated_score_is_between(_sectionId, i, i + 1));
                }
            }
            catch (Exception ex)
            {
                CLog.error_log("Sections.calculate_accumulated_score_distribution_per_work - Error: " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Counts how many votes have been sumitted into the section which id is a parameter indicanting value id
        /// between two values, the minor included and the major not included.
        /// Minor included - Major not included
        /// </summary>
        /// <param name="_sectionId"></param>
        /// <param name="minorIncluded"></param>
        /// <param name="maximumNotIncluded"></param>
        /// <returns></returns>
        public Int32 count_votes_submitted_in_section_with_value(Int64 _sectionId, Int32 minorIncluded, Int32 maximumNotIncluded)
        {
            Int32 result = 0;

            // First of all create the variable that will contain the script to be launched as SQL requirement
            String sql = String.Format(@"select count(*) from( select workId, vote from Votes s where sectionId = {0} " +
            " and vote >= {1} and vote < {2})", _sectionId, minorIncluded, maximumNotIncluded);

            // declaramos la conexion 
            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                try
                {
                    // Create a connection between program and data base
                    cn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(sql, cn);
                    result = (Int32)(Int64)cmd.ExecuteScalar();
                }
                catch (Exception ex)
                {
                    CLog.error_log("Sections.count_votes_submitted_in_section_with_value - Error: " + ex.Message);
                }
                finally
                {
                    if (cn != null)  // cerramos la conexion previamente abierta
                        cn.Close();
                }
            }
            return result;
        }


        /// <summary>
        /// Counts how many works that are part of section which id is _section_id have received an accumulated vote that is 
        /// in between the range defined by section_minimum_possible_vote and section_maximum_possible_vote
        /// </summary>
        /// <param name="_sectionId"></param>
        /// <param name="minorIncluded"></param>
        /// <param name="maximumNotIncluded"></param>
        /// <returns></returns>
        public Int32 count_works_with_accumulated_score_is_between(Int64 _sectionId, Int32 minorIncluded, Int32 maximumNotIncluded)
        {
            Int32 result = 0;

            // First of all create the variable that will contain the script to be launched as SQL requirement
            String sql = String.Format(@"select count(*) from ( select workId, sum(vote) as total from Votes where sectionId = {0} " +
            @" group by workId " +
            " having sum(vote) >= {1} and sum(vote) < {2} )", _sectionId, minorIncluded, maximumNotIncluded);

            // declaramos la conexion 
            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                try
                {
                    // Create a connection between data base and program
                    cn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(sql, cn);
                    Object o = cmd.ExecuteScalar();
                    if (o != null)
                        result = (Int32)(Int64)o;
                }
                catch (Exception ex)
                {
                    CLog.error_log("Sections.count_works_with_accumulated_score_is_between - Error: " + ex.Message);
                }
                finally
                {
                    if (cn != null)  // cerramos la conexion previamente abierta
                        cn.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Recupera el identificador de una obra que aún no ha recibido el número de votos que necesitaría recibir.
        /// </summary>
        /// <returns></returns>
        public Int64 getWorkIdOfNextWorkToVote(int howManyJuryMembers)
        {
            // Returns -1 when nothing is found or the query fails.
            Int64 result = -1;
            Object o = null;

            // Creamos la sentencia para recuperar de la tabla de votos las obras que ya han sido votadas, de manera que 
            // cerramos el listado a las obras de esta sección y que no hayan recibido todos los votos que necesitarían
            String sql = " select workId " +
            " from votes " +
            " where sectionId=" + SectionId.ToString() +
            " group by workId " +
            " having count(*) < " + howManyJuryMembers.ToString() +
            " order by id asc  ";

            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                try
                {
                    cn.Open();
                    CLog.info_log("SQL: " + sql);
                    SQLiteCommand cmd = new SQLiteCommand(sql, cn);
                    o = cmd.ExecuteScalar();
                    if (o != null)
                        result = (Int64)o;
                    else
                    {
                        // Si no hay obras en la tabla de votos, entonces podemos devolver el identificador de la primera obra de la seccion
                        // pero tenemos que asegurarnos antes que existe alguna obra en esta sección. Si es así, la que devolvemos es la primera obra.
                        sql = "select w.workId " +
                        " from works w, worksInSections wis " +
                        " where w.workId = wis.workId " +
                        "   and wis.sectionId = " + SectionId.ToString() +
                        " and w.workId not in (select workId from votes where sectionId=" + SectionId.ToString() + ")";

                        cmd = new SQLiteCommand(sql, cn);
                        o = cmd.ExecuteScalar();
                        if (o != null)
                            result = (Int64)o;
                    }
                }
                catch (Exception ex)
                {
                    CLog.error_log("Sections.getWorkIdOfNextWorkToVote - Error: " + ex.Message);
                }
                finally
                {
                    if (cn != null)
                        cn.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Metodo que devuelve el numero de obras que han conseguido una determinada puntuacion
        /// </summary>
        /// <param name="score">Puntuacion</param>
        /// <returns></returns>
        public Int64 howManyWorksWithScoreEqualOrHigherThan(Double score)
        {
            Int64 result = -1;

            // Uses the average of the raw votes in Votes, not the scores table, so works without
            // votes are not counted. Returns -1 on error.
            String sql = " select count(*) " +
            " from (  " +
            " select workId, avg(vote) " +
            " from votes " +
            "where sectionId=" + SectionId.ToString() +
            " group by workId " +
            " having avg(vote) >= " + score.ToString(CultureInfo.InvariantCulture) + " ) ";

            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                try
                {
                    cn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(sql, cn);
                    result = (Int64)cmd.ExecuteScalar();
                }
                catch (Exception ex)
                {
                    CLog.error_log("Sections.howManyWorksWithScoreEqualOrHigherThan - Error: " + ex.Message);
                }
                finally
                {
                    if (cn != null)
                        cn.Close();
                }
            }
            return result;
        }



        /// <summary>
        /// Metodo que actualiza las obras seleccionadas y descartadas de la seccion a partir 
        /// del valor cutValue que tiene la seccion
        /// </summary>
        public void applyCutScoreToWorks()
        {
            // en primer lugar marcamos todas las obras de esta seccion como no seleccionadas
            String sql = "Update Works " +
                " set selected=0 where workId in (select workId from WorksInSections where sectionId=" + SectionId.ToString() + ")";
            query(sql);
            // ahora marcamos como seleccionadas todas las obras cuya puntuacion
            // es igual o superior al valor de corte
            sql =
                "Update Works " +
                " set selected=1 where workId in " +
                " (select workId from scores where sectionId=" + SectionId.ToString() +
                " and score >= " + CutValue.ToString(CultureInfo.InvariantCulture) + " )";
            CLog.info_log("Apply cut value - SQL: " + sql);
            query(sql);
        }

        /// <summary>
        /// Metodo que lee de una seccion todas las obras ganadoras de un determinado tipo de trofeo
        /// </summary>
        /// <param name="typeId">Tipo de trofeo</param>
        /// <returns>Lista de obras con los trofeos correspondientes</returns>
        public List<Works> listWorksWithPrizeToSections(PrizeType typeId)
        {
            List<Works> worksWithPrize = new List<Works>();

            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                SQLiteDataReader reader = null;
                Int64 workId = -1;
                try
                {
                    cn.Open();
                    // Ordered by prize order, then work id. Each work is reloaded separately
                    // through Works.get.
                    reader = new SQLiteCommand(
                    " select w.workId " +
                    " from works w, Prizes p, WorksInSections wis " +
                    " where w.prizeId = p.prizeId   " +
                    "   and p.type = " + ((Int64)typeId).ToString() +
                    "   and wis.workId = w.workId " +
                    "   and wis.sectionId = " + SectionId.ToString() + " order by p.prizeOrder asc, w.workId asc", cn).ExecuteReader();
                    while (reader.Read())
                    {
                        workId = (Int64)reader["workId"];
                        Works _work = new Works();
                        _work.get(workId);
                        worksWithPrize.Add(_work);
                    }
                }
                catch (Exception ex)
                {
                    CLog.error_log("Sections.calculateVoteDistribution - Error: " + ex.Message);
                }
                finally
                {
                    if (reader != null)  // cerramos el reader previamente abierto
                        reader.Close();
                    if (cn != null) // cerramos la conexion previamente abierta
                        cn.Close();
                }
            }

            return worksWithPrize;
        }


        /// <summary>
        /// Metodo que agrupa las obras de la seccion por puntuacion, de mayor a menor, acumulando
        /// en cada grupo el numero de obras de ese grupo y de los anteriores
        /// </summary>
        /// <returns>Lista de grupos de puntuaciones</returns>
        public List<GroupedScores> listGroupsOfScores()
        {
            // Creamos la lista de elementos a retornar
            List<GroupedScores> lgs = null;

            // Los datos con los que trabajaremos
            Int64 accumulatedWorks = 0; // Acumulador de obras

            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                SQLiteDataReader reader = null;
                try
                {
                    cn.Open();
                    reader = new SQLiteCommand(
                    "select score, count(*) as howmany " +
                    " from scores " +
                    " where sectionId=" + SectionId.ToString() +
                    " group by score " +
                    " order by score desc;", cn).ExecuteReader();

                    lgs = new List<GroupedScores>();

                    // Recuperamos los datos que nos llegan de la tabla para cada puntuacion 
                    // y el numero de obras que han conseguido la puntuacion
                    while (reader.Read())
                    {
                        // Creamos un grupo de puntuaciones y rellenamos los datos con lo obtenido de la tabla.
                        GroupedScores _gs = new GroupedScores();
                        _gs.HowManyWorks = (Int64)reader["howmany"] + accumulatedWorks;
                        _gs.Score = (Double)reader["score"];

                        // Acumulamos en la variable acumuladora el numero de obras ya que
                        // entre este grupo y los anteriores deben tener cabida los grupos siguientes.
                        // es decir si para la puntuación 10 hay 410 imagenes y para la puntucaion 9 hay 400 y para la 
                        // puntuación 8 hay 250 entonces hay un corte para la puntucación 8 que deja seleccionadas 1060 imagenes
                        // con puntucaciones de 10, 9 y 8
                        accumulatedWorks = _gs.HowManyWorks;

                        // añadimos el grupo de puntuaciones a la lista
                        lgs.Add(_gs);
                    }
                }
                catch (Exception ex)
                {
                    CLog.error_log("Sections.listGroupsOfScores - Error: " + ex.Message);
                }
                finally
                {
                    if (reader != null)  // cerramos el reader previamente abierto
                        reader.Close();
                    if (cn != null) // cerramos la conexion previamente abierta
                        cn.Close();
                }
            }
            return lgs;
        }

        /// <summary>
        /// Metodo que comunica con el servidor para que sea informado del valor de corte que se acaba
        /// de establecer en el cliente
        /// </summary>
        /// <param name="session"></param>
        /// <param name="servicePoint"></param>
        /// <param name="servicePort"></param>
        /// <returns></returns>
        public ResponseUpdateCuttingScore synchronizeCuttingScore(String session, String servicePoint, Int32 servicePort)
        {
            ResponseUpdateCuttingScore response = null;

            if (session != "")
            {
                ServerSendCuttingScore sscs = new ServerSendCuttingScore();
                sscs.serverName = servicePoint;
                sscs.serverPort = servicePort;

                response = sscs.sendCuttingScore(session, SectionId, CutValue);

                // si el estado devuelve un error al no poderse actualizar el valor de corte, lo notificamos
                if (response != null && response.status != ResponseStatus.STATUS_OK)
                {
                    CLog.info_log("Sections.synchronizeCuttingScore - Status : " + response.status.ToString());
                    throw new ExceptionInvalidCuttingValue();
                }

            }
            else
                throw new ExceptionInvalidSession();

            if (response == null)
                throw new ExceptionUnableToConnect();

            return response;
        }

        /// <summary>
        /// Reads the cache first. On a miss it queries the database and caches the value only when
        /// the row exists. A missing section returns -1, is not cached, and is queried again on the
        /// next call. In every case the property is overwritten, which raises PropertyChanged.
        /// </summary>
        protected Int64 get_coherence_related_section ()
        {
            Int64 resultado = - 1;

            SQLiteDataReader reader = null;

            CLog.info_log(String.Format ("Get coherence section id for the section: {0}", SectionId));

            if(coherence_lookup_table == null)
            {
                coherence_lookup_table = new Dictionary<long, long>();
            }

            try {
                // A missing key throws KeyNotFoundException, and that exception is what triggers
                // the database lookup.
                resultado = coherence_lookup_table [SectionId];
            } catch (KeyNotFoundException) {
                using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString)) {
                    String sql =
                        "select coherence_related_section_id from Sections " +
                        " where idSection=" + SectionId.ToString();

                    try {
                        cn.Open ();
                        reader = new SQLiteCommand(sql, cn).ExecuteReader ();

                        if (reader.Read ()) {
                            resultado = (Int64)reader ["coherence_related_section_id"];
                            coherence_lookup_table.Add (SectionId, resultado);
                        }
                    } catch (Exception ex) {
                        CLog.error_log ("Sections.get_coherence_related_section - Error: " + ex.Message);
                    } finally {
                        if (reader != null)
                            reader.Close (); // close the reader if it was previousely open
                        if (cn != null) // close the connection if it was previousely open
                            cn.Close ();
                    }
                }
            }

            coherence_related_section_id = resultado;

            return resultado;
        }
        #endregion
    }
    #endregion
    
    /*====================================================================*/
    #region Clase ComparadorPuntuacionesObras
    /// <summary>
    /// Implementacion de la interfaz de comparación que se usa para facilitar la ordenación de 
    /// las obras en metodos como el sort de la clase generica List
    /// </summary>
    class ComparadorPuntuacionesObras : System.Collections.Generic.IComparer<Works>
    {
        /// <summary>
        /// Metodo de la interfaz de comparación usado para facilitar la ordenación
        /// </summary>
        /// <param name="w1">Obra 1 a comparar</param>
        /// <param name="w2">Obra 2 a comparar</param>
        /// <returns></returns>
        public int Compare(Works w1, Works w2)
        {
            // Orders works by ascending Score; equal scores compare as 0. A null argument throws
            // instead of being ordered first or last.
            int result = 0;

            if (w1 != null && w2 != null)
            {
                result = w1.Score == w2.Score ? 0 : w1.Score > w2.Score ? 1 : -1;
            }
            else
                throw new ArgumentNullException("Arguments to ComparadorPuntuacionesObras cannot be null");

            return result;
        }
    }
    #endregion
}
