using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace SyreDor.IOs
{
	internal class IODH_SplashXml
	{
		public IODH_SplashXml()
		{
		}
	}

	/// <summary>
	/// Startlist XML-Container.
	/// </summary>
	[System.Xml.Serialization.XmlRoot("STARTLIST") ]
	public class SplashXmlStartlist
	{
		/// <summary>
		/// List of SplashXmlEvent
		/// </summary>
		[ XmlArray( "EVENTS" ), XmlArrayItem( "EVENT" ) ]
		public List<SplashXmlEvent> Events;

		/// <summary>
		/// Konstruktorklasse
		/// </summary>
		public SplashXmlStartlist()
		{
			// Created here so a STARTLIST with no EVENTS element still deserializes to an empty
			// list, never null; XmlSerializer appends items into this list instead of replacing
			// it.
			this.Events = new List<SplashXmlEvent>();
		}
	}

	[System.Xml.Serialization.XmlRoot("MEET") ]
	public class SplashXmlMeet
	{
		/// <summary>
		/// Array of SplashXmlSession
		/// </summary>
		[ XmlArray( "SESSIONS" ), XmlArrayItem( "SESSION" ) ]
		public SplashXmlSession[] Sessions;
	}


	/// <summary>
	/// Composition of 1 SPlash-Session
	/// </summary>
	public class SplashXmlSession
	{
		/// <summary>
		/// Date of the Session
		/// </summary>
		[ System.Xml.Serialization.XmlAttribute ]	public string date;
		/// <summary>
		/// Number of the Session
		/// </summary>
		[ System.Xml.Serialization.XmlAttribute ]	public string number;
			
		/// <summary>
		/// Array of SplashXmlRound
		/// </summary>	
		[ XmlArray( "ROUNDS" ), XmlArrayItem( "ROUND" ) ]
		public SplashXmlRound[] Rounds;

		/// <summary>
		/// Array of SplashXmlEvent
		/// </summary>
		[ XmlArray( "EVENTS" ), XmlArrayItem( "EVENT" ) ]
		public SplashXmlEvent[] Events;
		
	}

	/// <summary>
	/// Composition of 1 SplashXmlRound
	/// </summary>
	public class SplashXmlRound
	{
		[ System.Xml.Serialization.XmlAttribute ]	public string round { get; set; }
		[ System.Xml.Serialization.XmlAttribute ]	public string roundtitle { get; set; }
		[ System.Xml.Serialization.XmlAttribute ]	public string roundone { get; set; }
		[ System.Xml.Serialization.XmlAttribute ]	public string heats { get; set; }			
	}

	/// <summary>
	/// Composition of 1 SplashXmlEvent
	/// </summary>
	public class SplashXmlEvent
	{
		[ System.Xml.Serialization.XmlAttribute ]	public string eventid;
		[ System.Xml.Serialization.XmlAttribute ]	public string number;
		/// <summary>
		/// order is an int, so it is always emitted, with 0 as the default, and a non-integer
		/// attribute value fails the whole document.
		/// </summary>
		[ System.Xml.Serialization.XmlAttribute ]	public int order;
		[ System.Xml.Serialization.XmlAttribute ]	public string round;
		[ System.Xml.Serialization.XmlAttribute ]	public string gender;
		[ System.Xml.Serialization.XmlAttribute ]	public string daytime;
		/// <summary>
		/// The element name SWIMSTYLE must match the wire format; the class name spelling does not
		/// affect the XML.
		/// </summary>
		[ System.Xml.Serialization.XmlElement (ElementName = "SWIMSTYLE") ]	public SplashXmlSwimmStyle Style;
		[ XmlArray( "HEATS" ), XmlArrayItem( "HEAT" ) ]
		public List <SplashXmlHeat> Heats;

		/// <summary>
		/// Constructor-Class
		/// </summary>
		public SplashXmlEvent()
		{
			// Pre-created so an event without a HEATS element leaves an empty list rather than
			// null; incoming HEAT items are added to this instance.
			Heats = new List <SplashXmlHeat> ();
		}
	}

	/// <summary>
	/// Composition of 1 SplashXmlHeat
	/// </summary>
	[ System.Xml.Serialization.XmlRoot("HEAT") ]
	public class SplashXmlHeat
	{
		[ System.Xml.Serialization.XmlAttribute ]	public string heatid;
		[ System.Xml.Serialization.XmlAttribute ]	public string number;
		[ System.Xml.Serialization.XmlAttribute ]	public int order;
		[ System.Xml.Serialization.XmlAttribute ]	public string name;
		/// <summary>
		/// status may combine several flags in one attribute string, so compare by containment
		/// rather than equality.
		/// </summary>
		[ System.Xml.Serialization.XmlAttribute ]	public string status;//e.g.:offcial, seeded, final, prelim, swimoff, perlim - use of single serveral flages possible

		[ XmlArray( "ENTRIES" ), XmlArrayItem( "ENTRY" ) ]
		public SplashXmlEntry[] Entries;
		[ XmlArray( "RESULTS" ), XmlArrayItem( "RESULT" ) ]
		public List <SplashXmlResult> Results;
		/// <summary>
		/// Constructor-Class of SplashXmlHeat
		/// </summary>
		public SplashXmlHeat()
		{
			// Results starts empty, while Entries stays null when ENTRIES is absent, so callers
			// must null-check Entries but not Results.
			Results = new List <SplashXmlResult> ();
		}
	}

	/// <summary>
	/// Composition of 1 Swimstyle - needed by SplashXmlEvent - XML-Container
	/// </summary>
	public class SplashXmlSwimmStyle
	{
		[ System.Xml.Serialization.XmlAttribute ]	public string distance;
		[ System.Xml.Serialization.XmlAttribute ]	public string relaycount;
		[ System.Xml.Serialization.XmlAttribute ]	public string stroke;
		[ System.Xml.Serialization.XmlAttribute ]	public string code;
	}

	/// <summary>
	/// Composition of 1 SplashXmlEntry - needed by SplashXmlEvent - XML-Container
	/// </summary>
	public class SplashXmlEntry
	{
		/// <summary>
		/// Declared ulong, so a lane attribute that is negative, empty or non-numeric makes
		/// deserialization throw; results carry lane as a string and accept any text.
		/// </summary>
		[ System.Xml.Serialization.XmlAttribute ]	public ulong lane;
		[ System.Xml.Serialization.XmlAttribute ]	public string code;
		[ System.Xml.Serialization.XmlAttribute ]	public string clubname;
		[ System.Xml.Serialization.XmlElement ( ElementName = "ATHLETE" ) ]
		public List <SplashXmlAthlete> Athletes;
		/// <summary>
		/// Defaulting to "" means handicap="" is written even when unused; XmlSerializer skips null
		/// attributes, not empty ones.
		/// </summary>
		[ System.Xml.Serialization.XmlAttribute ]	public string handicap = "";
	}

	/// <summary>
	/// Composition of 1 SplashXmlAthlete - needed by SplashXmlEvent - XML-Container
	/// </summary>
	public class SplashXmlAthlete
	{
		[ System.Xml.Serialization.XmlAttribute ]	public string birthdate;
		[ System.Xml.Serialization.XmlAttribute ]	public string gender;
		[ System.Xml.Serialization.XmlAttribute ]	public string nation;
		/// <summary>
		/// athleteid and number are long value types, so they are always written, as 0 when unset,
		/// and a missing attribute reads back as 0.
		/// </summary>
		[ System.Xml.Serialization.XmlAttribute ]	public long athleteid;
		[ System.Xml.Serialization.XmlAttribute ]	public long number;
		[ System.Xml.Serialization.XmlAttribute ]	public string lastname;
		[ System.Xml.Serialization.XmlAttribute ]	public string firstname;
		[ System.Xml.Serialization.XmlAttribute ]	public string nameprefix;
	}

	/// <summary>
	/// Request for results.
	/// </summary>
	[System.Xml.Serialization.XmlRoot("ASKRESULTS") ]
	public class SplashXmlAskResults
	{
		[ System.Xml.Serialization.XmlAttribute ] public string eventid;
		[ System.Xml.Serialization.XmlAttribute ] public string heatid;
	}

	/// <summary>
	/// Results of one heat.
	/// </summary>
	[System.Xml.Serialization.XmlRoot("HEATRESULTS") ]
	public class SplashXmlHeatResults
	{
		[ System.Xml.Serialization.XmlAttribute ] public string heatid;
		/// <summary>
		/// The heat is nested as a HEAT child; heatid here is separate from the one inside the
		/// heat, and nothing here ties the two together.
		/// </summary>
		[ System.Xml.Serialization.XmlElement ( ElementName = "HEAT" ) ] public SplashXmlHeat Heat;
	}

	/// <summary>
	/// Information about all timings of an athlete;
	/// claimed via SplashXmlAskResults
	/// </summary>
	public class SplashXmlResult
	{
		[ System.Xml.Serialization.XmlAttribute ] public string lane;
		[ System.Xml.Serialization.XmlAttribute ] public string swimtime;
		[ System.Xml.Serialization.XmlAttribute ] public string backuptime1;
		[ System.Xml.Serialization.XmlAttribute ] public string backuptime2;
		[ System.Xml.Serialization.XmlAttribute ] public string backuptime3;
		[ System.Xml.Serialization.XmlAttribute ] public string reactiontime;
		[ System.Xml.Serialization.XmlAttribute ] public string status;
		[ XmlArray ( "SPLITS" ),
		 XmlArrayItem( "SPLIT" ) ] public List <SplashXmlSplit> Splits;


		/// <summary>
		/// Constructur-Class of SplashXmlResult
		/// </summary>
		public SplashXmlResult (){
			// An empty SPLITS list still serializes as an empty SPLITS element, because XmlArray
			// writes the wrapper for any non-null list.
			Splits = new List <SplashXmlSplit> ();
		}
	}

	/// <summary>
	/// Timings of one split - needed by SplashXmlResult XML Container
	/// </summary>
	public class SplashXmlSplit
	{
		[ System.Xml.Serialization.XmlAttribute ] public string distance;
		[ System.Xml.Serialization.XmlAttribute ] public string swimtime;
		[ System.Xml.Serialization.XmlAttribute ] public string reactiontime;
		[ System.Xml.Serialization.XmlAttribute ] public string backuptime1;
		[ System.Xml.Serialization.XmlAttribute ] public string backuptime2;
		[ System.Xml.Serialization.XmlAttribute ] public string backuptime3;
	}

	/// <summary>
	/// Additional information about known records.
	/// </summary>
	[ System.Xml.Serialization.XmlRoot ("RECORDLISTS") ]
	public class SplashXmlRecordLists
	{
		/// <summary>
		/// RECORDLIST elements sit directly under the RECORDLISTS root, with no extra wrapper.
		/// </summary>
		[ System.Xml.Serialization.XmlElement (ElementName = "RECORDLIST") ]
		public List<SplashXmlRecordList> RecordLists;
	}


	/// <summary>
	/// Known meet- or another record
	/// </summary>
	public class SplashXmlRecordList
	{
		[ XmlArray ("RECORDS"),
		 XmlArrayItem ("RECORD")] 
		public List<SplashXmlRecord> Records;
		[ System.Xml.Serialization.XmlAttribute ] public string gender;
	}

	/// <summary>
	/// Known meet- or another record
	/// </summary>
	public class SplashXmlRecord
	{
		[ XmlElement (ElementName = "SWIMSTYLE") ]	public SplashXmlSwimmStyle Style;
		[ System.Xml.Serialization.XmlAttribute ]						public string swimtime;
		[ XmlArray ( "SPLITS" ), XmlArrayItem( "SPLIT" ) ]						public List <SplashXmlSplitRecord> Splits;

		/// <summary>
		/// Constructur-Class of SplashXmlRecord
		/// </summary>
		public SplashXmlRecord (){
			Splits = new List<SplashXmlSplitRecord> ();
		}
	}

	/// <summary>
	/// Splittimes for records
	/// </summary>
	public class SplashXmlSplitRecord
	{
		[ System.Xml.Serialization.XmlAttribute ] public string distance;
		[ System.Xml.Serialization.XmlAttribute ] public string swimtime;		
	}


	
	/// <summary>
	/// Keepalive message	
	/// </summary>	
	[System.Xml.Serialization.XmlRoot("KEEPALIVE") ]
	public class SplashXmlKeepAlive
	{
		[ XmlAttribute ("name") ]
		public string Name { get; set; }

		[ XmlAttribute ("version")]
		public string Version { get; set; }

		[ System.Xml.Serialization.XmlAttribute ("role") ]
		public string Role { get; set; }

		/// <summary>
		/// A bool attribute is written as "true" or "false"; other text such as "1" only parses as
		/// the XML boolean "1" or "0", and anything else throws.
		/// </summary>
		[ System.Xml.Serialization.XmlAttribute ("isactiv") ]
		public bool IsActiv { get; set;  }

		[ System.Xml.Serialization.XmlElement ( ElementName = "STATUS") ]
		public Status RaceStatus { get; set; }

		[ System.Xml.Serialization.XmlElement ( ElementName = "IPADDRESS" ) ]
		public SplashXmlIPA IPadd { get; set; }

		public class Status
		{
			[ System.Xml.Serialization.XmlAttribute ]
			public string eventid;
			[ System.Xml.Serialization.XmlAttribute ]
			public string heatid;
			[ System.Xml.Serialization.XmlAttribute ]
			public string status;
		}

		public SplashXmlKeepAlive ()
		{
			// Both children are created up front, so a serialized KEEPALIVE always carries STATUS
			// and IPADDRESS elements, even when all their attributes are null.
			RaceStatus = new Status ();
			IPadd = new SplashXmlIPA ();
		}
	}


	/// <summary>
	/// Used in SplashXmlKeepAlive
	/// </summary>
	public class SplashXmlIPA
	{
		[ System.Xml.Serialization.XmlAttribute ( AttributeName = "ip" ) ]
		public string IPAddress { get; set; }
		[ System.Xml.Serialization.XmlAttribute ( AttributeName = "mask" ) ]
		public string SubNetMask { get; set; }
		[ System.Xml.Serialization.XmlAttribute ( AttributeName = "port" ) ]
		public int ListeningPort { get; set; }
	}
	
	[System.Xml.Serialization.XmlRoot("ASKSCHEDULE") ]
	public class SplashXmlAskSchedule
	{
		/// <summary>
		/// No attributes, so tmp becomes a child element; when null it is omitted and the message
		/// is just the empty root element.
		/// </summary>
		public string tmp;
	}

	/// <summary>
	/// Ask for RecordLists
	/// </summary>
	[System.Xml.Serialization.XmlRoot("ASKRECORDS") ]
	public class SplashXmlAskRecords
	{
		public string tmp;
	}

	/// <summary>
	/// Ask for events
	/// </summary>
	[System.Xml.Serialization.XmlRoot("ASKEVENTS") ]
	public class SplashXmlAskEvents
	{
		public string tmp;
	}


	/// <summary>
	/// Sends events to Swim..
	/// </summary>
	[System.Xml.Serialization.XmlRoot("SENDEVENTS" )]
	public class SplashXmlSendEvents
	{
		[ System.Xml.Serialization.XmlArray( "EVENTS" ), XmlArrayItem( "EVENT" ) ]
		public List<SplashXmlEvent> Events { get; set; }

		public SplashXmlSendEvents ()
		{
			this.Events = new List<SplashXmlEvent>();
		}
	}

	/// <summary>
	/// Let Hydra send all submitted names.
	/// </summary>
	[System.Xml.Serialization.XmlRoot("ASKNAMES") ]
	public class SplashXmlAskNames
	{
		[ System.Xml.Serialization.XmlAttribute ] public string eventid;
		[ System.Xml.Serialization.XmlAttribute ] public string heatid;
	}

}
