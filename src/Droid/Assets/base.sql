-- Reference database shipped with the app (asset base.db, built from this file).
-- Read only through ClassificationDAL and ProblemDAL.

-- Italian cities: UID (here the ISTAT code), name in capitals, CAP, ISTAT code,
-- cadastral code (TaxCode), SAC region code, province, suppressed flag.
CREATE TABLE Cities (
	UID TEXT PRIMARY KEY NOT NULL,
	Name TEXT NOT NULL,
	CAP TEXT NOT NULL,
	Istat TEXT NOT NULL,
	TaxCode TEXT NOT NULL,
	RegionalCode TEXT NOT NULL,
	Province TEXT NOT NULL,
	Soppresso INTEGER NOT NULL DEFAULT 0
);
CREATE INDEX Cities_Name ON Cities (Name);
CREATE INDEX Cities_CAP ON Cities (CAP);
CREATE INDEX Cities_Istat ON Cities (Istat);

INSERT INTO Cities (UID, Name, CAP, Istat, TaxCode, RegionalCode, Province, Soppresso) VALUES
	('058091', 'ROMA', '00100', '058091', 'H501', '120', 'RM', 0),
	('058120', 'FIUMICINO', '00054', '058120', 'M297', '120', 'RM', 0),
	('058104', 'TIVOLI', '00019', '058104', 'L182', '120', 'RM', 0),
	('058032', 'CIVITAVECCHIA', '00053', '058032', 'C773', '120', 'RM', 0),
	('058039', 'FRASCATI', '00044', '058039', 'D773', '120', 'RM', 0),
	('059011', 'LATINA', '04100', '059011', 'E472', '120', 'LT', 0),
	('060038', 'FROSINONE', '03100', '060038', 'D810', '120', 'FR', 0),
	('056059', 'VITERBO', '01100', '056059', 'M082', '120', 'VT', 0),
	('057059', 'RIETI', '02100', '057059', 'H282', '120', 'RI', 0),
	('015146', 'MILANO', '20100', '015146', 'F205', '030', 'MI', 0),
	('108033', 'MONZA', '20900', '108033', 'F704', '030', 'MB', 0),
	('016024', 'BERGAMO', '24100', '016024', 'A794', '030', 'BG', 0),
	('017029', 'BRESCIA', '25100', '017029', 'B157', '030', 'BS', 0),
	('013075', 'COMO', '22100', '013075', 'C933', '030', 'CO', 0),
	('018110', 'PAVIA', '27100', '018110', 'G388', '030', 'PV', 0),
	('022205', 'TRENTO', '38100', '022205', 'L378', '042', 'TN', 0),
	('022161', 'ROVERETO', '38068', '022161', 'H612', '042', 'TN', 0),
	('021008', 'BOLZANO', '39100', '021008', 'A952', '041', 'BZ', 0),
	('021051', 'MERANO', '39012', '021051', 'F132', '041', 'BZ', 0),
	('001272', 'TORINO', '10100', '001272', 'L219', '010', 'TO', 0),
	('010025', 'GENOVA', '16100', '010025', 'D969', '070', 'GE', 0),
	('027042', 'VENEZIA', '30100', '027042', 'L736', '050', 'VE', 0),
	('023091', 'VERONA', '37100', '023091', 'L781', '050', 'VR', 0),
	('037006', 'BOLOGNA', '40100', '037006', 'A944', '080', 'BO', 0),
	('036023', 'MODENA', '41100', '036023', 'F257', '080', 'MO', 0),
	('034027', 'PARMA', '43100', '034027', 'G337', '080', 'PR', 0),
	('033032', 'PIACENZA', '29100', '033032', 'G535', '080', 'PC', 0),
	('048017', 'FIRENZE', '50100', '048017', 'D612', '090', 'FI', 0),
	('054039', 'PERUGIA', '06100', '054039', 'G478', '100', 'PG', 0),
	('063049', 'NAPOLI', '80100', '063049', 'F839', '150', 'NA', 0),
	('072006', 'BARI', '70100', '072006', 'A662', '160', 'BA', 0),
	('082053', 'PALERMO', '90100', '082053', 'G273', '190', 'PA', 0),
	('087015', 'CATANIA', '95100', '087015', 'C351', '190', 'CT', 0),
	('092009', 'CAGLIARI', '09100', '092009', 'B354', '200', 'CA', 0);

-- ICD-9-CM diagnoses (Italian edition): code, code without the dot, depth, description.
CREATE TABLE CIM (
	Code TEXT PRIMARY KEY NOT NULL,
	StudioCode TEXT,
	Level INTEGER NOT NULL DEFAULT 0,
	Description TEXT NOT NULL,
	Note TEXT
);

INSERT INTO CIM (Code, StudioCode, Level, Description, Note) VALUES
	('009.1', '0091', 2, 'Colite, enterite e gastroenterite di origine presumibilmente infettiva', NULL),
	('034.0', '0340', 2, 'Faringite streptococcica', NULL),
	('052.9', '0529', 2, 'Varicella senza menzione di complicazioni', NULL),
	('072.9', '0729', 2, 'Parotite senza menzione di complicazioni', NULL),
	('079.99', '07999', 3, 'Infezioni virali non specificate', NULL),
	('250.00', '25000', 3, 'Diabete mellito senza menzione di complicazioni, tipo II o non specificato, non definito se scompensato', NULL),
	('300.00', '30000', 3, 'Stato d''ansia, non specificato', NULL),
	('311', '311', 1, 'Disturbo depressivo, non classificato altrove', NULL),
	('346.9', '3469', 2, 'Emicrania, non specificata', NULL),
	('372.30', '37230', 3, 'Congiuntivite, non specificata', NULL),
	('382.9', '3829', 2, 'Otite media, non specificata', NULL),
	('401.9', '4019', 2, 'Ipertensione essenziale non specificata', NULL),
	('460', '460', 1, 'Rinofaringite acuta [raffreddore comune]', NULL),
	('461.9', '4619', 2, 'Sinusite acuta, non specificata', NULL),
	('462', '462', 1, 'Faringite acuta', NULL),
	('463', '463', 1, 'Tonsillite acuta', NULL),
	('464.0', '4640', 2, 'Laringite acuta', NULL),
	('465.9', '4659', 2, 'Infezioni acute delle prime vie respiratorie, sede non specificata', NULL),
	('466.0', '4660', 2, 'Bronchite acuta', NULL),
	('486', '486', 1, 'Polmonite, agente non specificato', NULL),
	('487.0', '4870', 2, 'Influenza con polmonite', NULL),
	('487.1', '4871', 2, 'Influenza con altre manifestazioni respiratorie', NULL),
	('487.8', '4878', 2, 'Influenza con altre manifestazioni', NULL),
	('490', '490', 1, 'Bronchite, non specificata se acuta o cronica', NULL),
	('535.00', '53500', 3, 'Gastrite acuta senza menzione di emorragia', NULL),
	('558.9', '5589', 2, 'Altre e non specificate gastroenteriti e coliti non infettive', NULL),
	('599.0', '5990', 2, 'Infezione del sistema urinario, sito non specificato', NULL),
	('723.1', '7231', 2, 'Cervicalgia', NULL),
	('724.2', '7242', 2, 'Lombalgia', NULL),
	('724.3', '7243', 2, 'Sciatica', NULL),
	('780.6', '7806', 2, 'Febbre', NULL),
	('784.0', '7840', 2, 'Cefalea', NULL),
	('787.01', '78701', 3, 'Nausea con vomito', NULL),
	('789.00', '78900', 3, 'Dolore addominale, sede non specificata', NULL),
	('845.00', '84500', 3, 'Distorsione della caviglia, sede non specificata', NULL),
	('847.0', '8470', 2, 'Distorsione e distrazione del collo', NULL);

-- ASLs (health authorities) with the SAC region code: Lazio 120, Lombardia 030 (ATS),
-- Emilia-Romagna 080, Provincia autonoma di Bolzano 041, Provincia autonoma di Trento 042.
-- CodiceAsl is the region code followed by the ASL's own three digits, which the SAC is sent.
CREATE TABLE Asl (
	Id TEXT PRIMARY KEY NOT NULL,
	CodiceRegione TEXT NOT NULL,
	CodiceAsl TEXT NOT NULL,
	DescrizioneAsl TEXT NOT NULL
);
CREATE INDEX Asl_CodiceRegione ON Asl (CodiceRegione);

INSERT INTO Asl (Id, CodiceRegione, CodiceAsl, DescrizioneAsl) VALUES
	('a5100000-0000-0000-0000-000120000101', '120', '120101', 'ASL ROMA A'),
	('a5100000-0000-0000-0000-000120000201', '120', '120201', 'ASL ROMA 1'),
	('a5100000-0000-0000-0000-000120000202', '120', '120202', 'ASL ROMA 2'),
	('a5100000-0000-0000-0000-000120000203', '120', '120203', 'ASL ROMA 3'),
	('a5100000-0000-0000-0000-000120000204', '120', '120204', 'ASL ROMA 4'),
	('a5100000-0000-0000-0000-000120000205', '120', '120205', 'ASL ROMA 5'),
	('a5100000-0000-0000-0000-000120000206', '120', '120206', 'ASL ROMA 6'),
	('a5100000-0000-0000-0000-000120000109', '120', '120109', 'ASL VITERBO'),
	('a5100000-0000-0000-0000-000120000110', '120', '120110', 'ASL RIETI'),
	('a5100000-0000-0000-0000-000120000111', '120', '120111', 'ASL LATINA'),
	('a5100000-0000-0000-0000-000120000112', '120', '120112', 'ASL FROSINONE'),
	('a5100000-0000-0000-0000-000030000321', '030', '030321', 'ATS DELLA CITTA'' METROPOLITANA DI MILANO'),
	('a5100000-0000-0000-0000-000030000322', '030', '030322', 'ATS DELL''INSUBRIA'),
	('a5100000-0000-0000-0000-000030000324', '030', '030324', 'ATS DELLA BRIANZA'),
	('a5100000-0000-0000-0000-000030000325', '030', '030325', 'ATS DI BERGAMO'),
	('a5100000-0000-0000-0000-000030000326', '030', '030326', 'ATS DI BRESCIA'),
	('a5100000-0000-0000-0000-000030000328', '030', '030328', 'ATS DI PAVIA'),
	('a5100000-0000-0000-0000-000041000201', '041', '041201', 'AZIENDA SANITARIA DELL''ALTO ADIGE'),
	('a5100000-0000-0000-0000-000080000101', '080', '080101', 'AUSL DI PIACENZA'),
	('a5100000-0000-0000-0000-000080000102', '080', '080102', 'AUSL DI PARMA'),
	('a5100000-0000-0000-0000-000080000104', '080', '080104', 'AUSL DI MODENA'),
	('a5100000-0000-0000-0000-000080000105', '080', '080105', 'AUSL DI BOLOGNA'),
	('a5100000-0000-0000-0000-000042000101', '042', '042101', 'AZIENDA PROVINCIALE PER I SERVIZI SANITARI DI TRENTO');

-- Cities (ISTAT code) served by each ASL; Cancellato marks a link no longer in force
-- (ASL Roma A was merged into ASL Roma 1 in 2016).
CREATE TABLE AslRegion (
	Id TEXT PRIMARY KEY NOT NULL,
	CodiceRegione TEXT NOT NULL,
	CodiceAsl TEXT NOT NULL,
	CodiceIstat TEXT NOT NULL,
	Cancellato INTEGER NOT NULL DEFAULT 0
);
CREATE INDEX AslRegion_CodiceIstat ON AslRegion (CodiceIstat);
CREATE INDEX AslRegion_CodiceAsl ON AslRegion (CodiceAsl);

INSERT INTO AslRegion (Id, CodiceRegione, CodiceAsl, CodiceIstat, Cancellato) VALUES
	('a5e00000-0000-0000-0000-058091101000', '120', '120101', '058091', 1),
	('a5e00000-0000-0000-0000-058091201000', '120', '120201', '058091', 0),
	('a5e00000-0000-0000-0000-058091202000', '120', '120202', '058091', 0),
	('a5e00000-0000-0000-0000-058091203000', '120', '120203', '058091', 0),
	('a5e00000-0000-0000-0000-058120203000', '120', '120203', '058120', 0),
	('a5e00000-0000-0000-0000-058032204000', '120', '120204', '058032', 0),
	('a5e00000-0000-0000-0000-058104205000', '120', '120205', '058104', 0),
	('a5e00000-0000-0000-0000-058039206000', '120', '120206', '058039', 0),
	('a5e00000-0000-0000-0000-056059109000', '120', '120109', '056059', 0),
	('a5e00000-0000-0000-0000-057059110000', '120', '120110', '057059', 0),
	('a5e00000-0000-0000-0000-059011111000', '120', '120111', '059011', 0),
	('a5e00000-0000-0000-0000-060038112000', '120', '120112', '060038', 0),
	('a5e00000-0000-0000-0000-015146321000', '030', '030321', '015146', 0),
	('a5e00000-0000-0000-0000-013075322000', '030', '030322', '013075', 0),
	('a5e00000-0000-0000-0000-108033324000', '030', '030324', '108033', 0),
	('a5e00000-0000-0000-0000-016024325000', '030', '030325', '016024', 0),
	('a5e00000-0000-0000-0000-017029326000', '030', '030326', '017029', 0),
	('a5e00000-0000-0000-0000-018110328000', '030', '030328', '018110', 0),
	('a5e00000-0000-0000-0000-033032101000', '080', '080101', '033032', 0),
	('a5e00000-0000-0000-0000-034027102000', '080', '080102', '034027', 0),
	('a5e00000-0000-0000-0000-036023104000', '080', '080104', '036023', 0),
	('a5e00000-0000-0000-0000-037006105000', '080', '080105', '037006', 0),
	('a5e00000-0000-0000-0000-021008201000', '041', '041201', '021008', 0),
	('a5e00000-0000-0000-0000-021051201000', '041', '041201', '021051', 0),
	('a5e00000-0000-0000-0000-022205101000', '042', '042101', '022205', 0),
	('a5e00000-0000-0000-0000-022161101000', '042', '042101', '022161', 0);

-- Exemptions from the health-care fee: CodRegion 99 holds the national description,
-- a region's own row (region code without its trailing zero: 3 Lombardia, 12 Lazio) wins.
CREATE TABLE Exemptions (
	Code TEXT NOT NULL,
	CodRegion INTEGER NOT NULL,
	Description TEXT NOT NULL,
	PRIMARY KEY (Code, CodRegion)
);

INSERT INTO Exemptions (Code, CodRegion, Description) VALUES
	('E01', 99, 'Cittadini di età inferiore a 6 anni e superiore a 65 anni, appartenenti ad un nucleo familiare con reddito complessivo non superiore a 36.151,98 euro'),
	('E02', 99, 'Disoccupati e loro familiari a carico, appartenenti ad un nucleo familiare con reddito complessivo inferiore a 8.263,31 euro, incrementato fino a 11.362,05 euro in presenza del coniuge ed in ragione di ulteriori 516,46 euro per ogni figlio a carico'),
	('E03', 99, 'Titolari di assegno (ex pensione) sociale e loro familiari a carico'),
	('E04', 99, 'Titolari di pensioni al minimo di età superiore a 60 anni e loro familiari a carico, appartenenti ad un nucleo familiare con reddito complessivo inferiore a 8.263,31 euro, incrementato fino a 11.362,05 euro in presenza del coniuge ed in ragione di ulteriori 516,46 euro per ogni figlio a carico'),
	('E12', 3, 'Disoccupati iscritti agli elenchi anagrafici dei Centri per l''impiego e loro familiari a carico'),
	('E13', 3, 'Lavoratori in cassa integrazione straordinaria o in deroga e loro familiari a carico'),
	('E14', 3, 'Lavoratori in mobilità e loro familiari a carico'),
	('005', 99, 'Anoressia nervosa, bulimia'),
	('006', 99, 'Artrite reumatoide'),
	('007', 99, 'Asma'),
	('007.493', 99, 'Asma'),
	('008', 99, 'Cirrosi epatica, cirrosi biliare'),
	('009', 99, 'Colite ulcerosa e malattia di Crohn'),
	('011', 99, 'Demenze'),
	('013', 99, 'Diabete mellito'),
	('013.250', 99, 'Diabete mellito'),
	('016', 99, 'Epatite cronica (attiva)'),
	('017', 99, 'Epilessia'),
	('018', 99, 'Fibrosi cistica'),
	('019', 99, 'Glaucoma'),
	('020', 99, 'Infezione da HIV'),
	('021', 99, 'Insufficienza cardiaca (N.Y.H.A. classe III e IV)'),
	('023', 99, 'Insufficienza renale cronica'),
	('024', 99, 'Insufficienza respiratoria cronica'),
	('028', 99, 'Lupus eritematoso sistemico'),
	('038', 99, 'Morbo di Parkinson e altre malattie extrapiramidali'),
	('044', 99, 'Sclerosi multipla'),
	('048', 99, 'Soggetti affetti da patologie neoplastiche maligne e da tumori di comportamento incerto'),
	('052', 99, 'Soggetti sottoposti a trapianto (rene, cuore, polmone, fegato, pancreas, cornea, midollo)'),
	('054', 99, 'Spondilite anchilosante');
